SELECT language_id, name, shortName FROM CXDBLanguages ORDER BY language_id;
SELECT count(*) AS RETURN_VALUE FROM CXDBLanguages;
