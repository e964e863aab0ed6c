-- correct logins from @dateOd to @dateDo (dates, the last day included), of one login or of all (''); then the users
SELECT u.name AS Login, l.LoggedAt FROM CXDBLoginLog l JOIN sysusers u ON u.uid = l.User_ID
WHERE l.Correct = 1 AND date(l.LoggedAt) BETWEEN date(@dateOd) AND date(@dateDo) AND (COALESCE(@strUser, '') = '' OR u.name = @strUser)
ORDER BY l.LoggedAt;
SELECT uid, name FROM sysusers WHERE isgroup = 0 AND uid IN (SELECT User_ID FROM CXDBLoginLog) ORDER BY name;
