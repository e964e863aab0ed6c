-- size of the object's file: @Rev '' is the highest revision, @Ver -1 its highest version; 0 when there is no such file
SELECT COALESCE((SELECT FileSize FROM CXDBBlobs b
  WHERE b.Object_ID = @Object_ID
    AND b.Revision = CASE WHEN COALESCE(@Rev, '') = '' THEN (SELECT max(Revision) FROM CXDBBlobs WHERE Object_ID = @Object_ID) ELSE @Rev END
    AND (@Ver = -1 OR b.Version = @Ver)
  ORDER BY b.Version DESC LIMIT 1), 0) AS RETURN_VALUE;
