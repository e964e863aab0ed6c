-- properties of the project the object belongs to; -2 when it is in no project
WITH RECURSIVE up(Object_ID, Parent_ID) AS (
  SELECT Object_ID, Parent_ID FROM CXDBObjects WHERE Object_ID = @Object_ID
  UNION ALL SELECT o.Object_ID, o.Parent_ID FROM CXDBObjects o JOIN up ON o.Object_ID = up.Parent_ID)
SELECT p.Object_ID, p.Name, p.Title, p.Manager_ID, u.name AS Manager, p.Status, p.StartDate
FROM CXDBProjects p JOIN up ON up.Object_ID = p.Object_ID LEFT JOIN sysusers u ON u.uid = p.Manager_ID;
WITH RECURSIVE up(Object_ID, Parent_ID) AS (
  SELECT Object_ID, Parent_ID FROM CXDBObjects WHERE Object_ID = @Object_ID
  UNION ALL SELECT o.Object_ID, o.Parent_ID FROM CXDBObjects o JOIN up ON o.Object_ID = up.Parent_ID)
SELECT CASE WHEN EXISTS (SELECT 1 FROM CXDBProjects p JOIN up ON up.Object_ID = p.Object_ID) THEN 0 ELSE -2 END AS RETURN_VALUE;
