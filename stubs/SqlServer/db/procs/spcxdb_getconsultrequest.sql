-- consultation requests of the object, of every user (@User_ID -1) or of one
SELECT r.Request_ID, r.Object_ID, r.User_ID, u.name AS UserName, r.RequestedBy, r.Deadline, r.Status
FROM CXDBConsultRequests r LEFT JOIN sysusers u ON u.uid = r.User_ID
WHERE r.Object_ID = @Object_ID AND (@User_ID = -1 OR r.User_ID = @User_ID) ORDER BY r.Request_ID;
SELECT count(*) AS RETURN_VALUE FROM CXDBConsultRequests WHERE Object_ID = @Object_ID AND (@User_ID = -1 OR User_ID = @User_ID);
