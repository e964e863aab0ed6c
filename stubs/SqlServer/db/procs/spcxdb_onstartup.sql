INSERT INTO CXDBStartupLog (User_ID, StartedAt) VALUES (@User_ID, datetime('now'));
