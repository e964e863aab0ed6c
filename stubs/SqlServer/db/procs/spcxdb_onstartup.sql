-- the start of the user's session goes into the login log
INSERT INTO CXDBLoginLog (User_ID, LoggedAt, Correct) VALUES (@User_ID, datetime('now', 'localtime'), 1);
