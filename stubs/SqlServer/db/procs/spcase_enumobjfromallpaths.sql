-- every folder of the object's tree with its path of names and the path of ids, from the top down
WITH RECURSIVE tree(Object_ID, Path, PathID) AS (
  SELECT Object_ID, Name, CAST(Object_ID AS text) FROM CXDBObjects WHERE Object_ID = @Object_ID
  UNION ALL SELECT o.Object_ID, tree.Path || '\' || o.Name, tree.PathID || '\' || o.Object_ID
  FROM CXDBObjects o JOIN tree ON o.Parent_ID = tree.Object_ID WHERE o.ObjType <> 2)
SELECT Object_ID, Path, PathID FROM tree ORDER BY Path;
