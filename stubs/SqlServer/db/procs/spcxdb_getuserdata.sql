SELECT g.User_ID, u.name, g.UserAppPrivs, g.EmailPwd, g.NumIlZD
FROM CXDBUsersGroups g JOIN sysusers u ON u.uid = g.User_ID
WHERE g.User_ID = @User_ID;
SELECT CASE WHEN EXISTS (SELECT 1 FROM CXDBUsersGroups WHERE User_ID = @User_ID) THEN 0 ELSE -1 END AS RETURN_VALUE;
