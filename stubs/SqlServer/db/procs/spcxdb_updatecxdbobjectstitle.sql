-- the title of a document or project; the return value is the number of objects changed
UPDATE cxdbDocuments SET Title = @Title WHERE Object_ID = @Object_Id;
UPDATE CXDBProjects SET Title = @Title WHERE Object_ID = @Object_Id;
SELECT (SELECT count(*) FROM cxdbDocuments WHERE Object_ID = @Object_Id) + (SELECT count(*) FROM CXDBProjects WHERE Object_ID = @Object_Id) AS RETURN_VALUE;
