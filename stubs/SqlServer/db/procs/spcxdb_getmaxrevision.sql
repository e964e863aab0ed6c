SELECT max(Revision) AS "@Revision" FROM CXDBRevisions WHERE Object_ID = @Object_Id;
