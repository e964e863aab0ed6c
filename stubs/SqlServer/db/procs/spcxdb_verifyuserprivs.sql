-- 1 when the user holds every requested privilege on the object, from its own entry or the nearest parent's
WITH RECURSIVE up(Object_ID, Parent_ID, depth) AS (
  SELECT Object_ID, Parent_ID, 0 FROM CXDBObjects WHERE Object_ID = @object_id
  UNION ALL SELECT o.Object_ID, o.Parent_ID, up.depth + 1 FROM CXDBObjects o JOIN up ON o.Object_ID = up.Parent_ID)
SELECT CASE WHEN COALESCE((SELECT a.Privs FROM CXDBACEs a JOIN up ON up.Object_ID = a.Object_ID
  WHERE a.User_ID = @User_id ORDER BY up.depth LIMIT 1), 0) & @RequestedPriv = @RequestedPriv THEN 1 ELSE 0 END AS RETURN_VALUE;
