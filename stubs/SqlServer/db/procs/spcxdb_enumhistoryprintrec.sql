SELECT h.Printid, h.Object_ID, h.User_ID, u.name AS UserName, h.Revision, h.Version, h.PrintedAt
FROM CXDBHistoryPrint h LEFT JOIN sysusers u ON u.uid = h.User_ID WHERE h.Object_ID = @objectid ORDER BY h.PrintedAt;
