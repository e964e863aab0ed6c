-- only the user who checked the document out can undo it: 0 done, -2 not checked out by this user
UPDATE cxdbDocuments SET CheckedOutBy = NULL WHERE Object_ID = @Object_Id AND CheckedOutBy = @User_Id;
SELECT CASE WHEN changes() = 1 THEN 0 ELSE -2 END AS RETURN_VALUE;
