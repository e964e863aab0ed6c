SELECT Object_ID, Name AS name, Title, Path, Revision, Status, CreatedBy, CreatedAt, Description
FROM cxdbDocuments WHERE Object_ID = @Object_ID;
