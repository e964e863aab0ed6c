-- who is notified of what about the object
SELECT e.Object_ID, e.User_ID, u.name AS UserName, e.Rodzaj_ID, r.nazwa AS Rodzaj, e.Email
FROM CXDBEmailStuff e LEFT JOIN sysusers u ON u.uid = e.User_ID LEFT JOIN CXDBPowRodzaj r ON r.rodzaj_id = e.Rodzaj_ID
WHERE e.Object_ID = @Object_ID ORDER BY e.User_ID, e.Rodzaj_ID;
SELECT count(*) AS RETURN_VALUE FROM CXDBEmailStuff WHERE Object_ID = @Object_ID;
