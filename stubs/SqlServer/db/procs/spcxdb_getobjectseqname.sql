-- the sequence names of the object's folders from the top (@Object_Id), or of the ids listed in
-- @GetFromStr ("100\110") when @Object_Id is 0, joined with @sep
WITH RECURSIVE
  up(Object_ID, Parent_ID, depth) AS (
    SELECT Object_ID, Parent_ID, 0 FROM CXDBObjects WHERE Object_ID = @Object_Id AND @Object_Id <> 0
    UNION ALL SELECT o.Object_ID, o.Parent_ID, up.depth - 1 FROM CXDBObjects o JOIN up ON o.Object_ID = up.Parent_ID),
  ids(id, rest, depth) AS (
    SELECT NULL, COALESCE(@GetFromStr, '') || '\', 0 WHERE @Object_Id = 0
    UNION ALL SELECT CAST(substr(rest, 1, instr(rest, '\') - 1) AS int), substr(rest, instr(rest, '\') + 1), depth + 1 FROM ids WHERE rest <> ''),
  chain(depth, Object_ID) AS (SELECT depth, Object_ID FROM up UNION ALL SELECT depth, id FROM ids WHERE id IS NOT NULL)
SELECT (SELECT group_concat(o.ObjectSeqName, COALESCE(@sep, '')) FROM (SELECT c.Object_ID FROM chain c ORDER BY c.depth) x
        JOIN CXDBObjects o ON o.Object_ID = x.Object_ID WHERE o.ObjectSeqName IS NOT NULL) AS "@ObjectSeqName";
SELECT 0 AS RETURN_VALUE;
