-- the case's status with its name in the language; IsStatus tells whether it is @status; the return value is the status (-2: no such case)
SELECT c.Object_ID, c.Name, c.Status, n.Name AS StatusName, CASE WHEN c.Status = @status THEN 1 ELSE 0 END AS IsStatus
FROM CASECases c LEFT JOIN CASEStatusNames n ON n.Status = c.Status AND n.Language_id = @Language_id WHERE c.Object_ID = @Object_ID;
SELECT COALESCE((SELECT Status FROM CASECases WHERE Object_ID = @Object_ID), -2) AS RETURN_VALUE;
