-- writes where spcxdb_getglobalsetting_xml reads: @user_id 0 the global value; -1 the logged-in user's
DELETE FROM CXDBGlobalSettingsXML
WHERE key = @key AND user_id = CASE WHEN @user_id = -1 THEN (SELECT uid FROM sysusers WHERE name = user) ELSE @user_id END;
INSERT INTO CXDBGlobalSettingsXML (key, user_id, xml)
VALUES (@key, CASE WHEN @user_id = -1 THEN (SELECT uid FROM sysusers WHERE name = user) ELSE @user_id END, @xml);
