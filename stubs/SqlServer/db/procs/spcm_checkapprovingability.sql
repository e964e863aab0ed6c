-- related documents that are not approved yet (Status 2) block the approval; the return value is their number
SELECT d.Object_ID, d.Name, d.Status FROM CMRelations r JOIN cxdbDocuments d ON d.Object_ID = r.Related_ID
WHERE r.Object_ID = @Object_ID AND d.Status <> 2;
SELECT count(*) AS RETURN_VALUE FROM CMRelations r JOIN cxdbDocuments d ON d.Object_ID = r.Related_ID
WHERE r.Object_ID = @Object_ID AND d.Status <> 2;
