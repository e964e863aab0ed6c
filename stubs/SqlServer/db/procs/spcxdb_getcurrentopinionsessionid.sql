-- the newest open opinion session of the object (NULL when none is open)
SELECT (SELECT Session_ID FROM CXDBOpinionSessions WHERE Object_ID = @Object_ID AND Status = 0 ORDER BY CreatedAt DESC LIMIT 1) AS "@Session_ID";
