-- @user_id 0: the global value; -1: the value of the logged-in user
SELECT key, user_id, xml FROM CXDBGlobalSettingsXML
WHERE key = @key AND user_id = CASE WHEN @user_id = -1 THEN (SELECT uid FROM sysusers WHERE name = user) ELSE @user_id END;
