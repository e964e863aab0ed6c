-- the name may hold LIKE wildcards; the return value is the number of documents found
SELECT Object_ID, Name AS name, Title, Path, Revision FROM cxdbDocuments WHERE upper(Name) LIKE upper(@name) ORDER BY Name;
SELECT count(*) AS RETURN_VALUE FROM cxdbDocuments WHERE upper(Name) LIKE upper(@name);
