-- approves the parent's revision and version on the path as @User_ID (the approval's origin in @AppOrign);
-- the rows are the object's approvals, the return value their count
INSERT INTO CMApprovals VALUES (@Parent_ID, @Parent_revision, @Parent_Version, @Path_ID, @Comment, @User_ID, @AppOrign, datetime('now', 'localtime'));
SELECT Object_ID, Revision, Version, Path_ID, Comment, User_ID, AppOrign FROM CMApprovals WHERE Object_ID = @Parent_ID;
SELECT count(*) AS RETURN_VALUE FROM CMApprovals WHERE Object_ID = @Parent_ID;
