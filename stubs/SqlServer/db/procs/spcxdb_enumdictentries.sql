-- @IfIsOnlyOne '0': entries of every language, '1': of @Language_id only; @Parent_id 0: every level
SELECT dic_ID, Attrib_ID, Value, GrupTile, Language_id, Parent_id, description
FROM CXDBDictEntries
WHERE Attrib_ID = @Attrib_ID AND (COALESCE(@IfIsOnlyOne, '0') = '0' OR Language_id = @Language_id)
  AND (COALESCE(@Parent_id, 0) = 0 OR Parent_id = @Parent_id)
ORDER BY GrupTile, dic_ID;
SELECT count(*) AS RETURN_VALUE FROM CXDBDictEntries WHERE Attrib_ID = @Attrib_ID;
