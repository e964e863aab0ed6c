SELECT p.Phase_ID, p.Path_ID, p.PhaseNo, p.Name, p.User_ID, u.name AS UserName
FROM CXDBDvrPhases p LEFT JOIN sysusers u ON u.uid = p.User_ID WHERE p.Path_ID = @Path_ID ORDER BY p.PhaseNo;
SELECT count(*) AS RETURN_VALUE FROM CXDBDvrPhases WHERE Path_ID = @Path_ID;
