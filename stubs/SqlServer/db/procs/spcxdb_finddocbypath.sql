-- the path is the folder path and the document name, e.g. \ZOF\Mapy pokładowe\MP-ZOF-401-001
SELECT Object_ID, Name AS name, Title, Path, Revision FROM cxdbDocuments WHERE upper(Path || '\' || Name) = upper(@Path);
SELECT count(*) AS RETURN_VALUE FROM cxdbDocuments WHERE upper(Path || '\' || Name) = upper(@Path);
