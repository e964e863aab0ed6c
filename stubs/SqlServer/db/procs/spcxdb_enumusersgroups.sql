-- @flag 0: users, 1: groups, any other: both
SELECT uid, name, isgroup FROM sysusers WHERE @flag NOT IN (0, 1) OR isgroup = @flag ORDER BY isgroup, name;
SELECT count(*) AS RETURN_VALUE FROM sysusers WHERE @flag NOT IN (0, 1) OR isgroup = @flag;
