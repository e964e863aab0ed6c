-- the id of the child with that name, 0 when there is none
SELECT COALESCE((SELECT Object_ID FROM CXDBObjects WHERE Parent_ID = @Parent_ID AND upper(Name) = upper(@ChildName)), 0) AS RETURN_VALUE;
