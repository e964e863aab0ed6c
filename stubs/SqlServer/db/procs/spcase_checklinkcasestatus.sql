-- a document inside a closed case (its parent in the object tree, status 3) gets the reason in @Blad and -1;
-- otherwise @Blad stays NULL and the return value is 0
SELECT 'Sprawa ' || c.Name || ' jest zamknięta.' AS "@Blad" FROM CXDBObjects o JOIN CASECases c ON c.Object_ID = o.Parent_ID WHERE o.Object_ID = @Child_ID AND c.Status = 3;
SELECT CASE WHEN EXISTS (SELECT 1 FROM CXDBObjects o JOIN CASECases c ON c.Object_ID = o.Parent_ID WHERE o.Object_ID = @Child_ID AND c.Status = 3) THEN -1 ELSE 0 END AS RETURN_VALUE;
