SELECT da.Object_ID, a.Attrib_ID AS attrib_id, a.Name, a.Type, da.Value, da.Value AS DispValue
FROM CXDBDocAttribs da JOIN CXDBAttribs a ON a.Attrib_ID = da.Attrib_ID
WHERE da.Object_ID = @object_id
ORDER BY a.Attrib_ID;
SELECT count(*) AS RETURN_VALUE FROM CXDBDocAttribs WHERE Object_ID = @object_id;
