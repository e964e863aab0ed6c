-- renames the case when @TStamp is its current row version, giving it a new one, which goes back in @TStamp;
-- the return value is 0, or -1 when the case has changed since the caller read it
UPDATE CASECases SET Name = @CaseName, TStamp = randomblob(8) WHERE Object_ID = @Object_Id AND TStamp = @TStamp;
SELECT CASE WHEN changes() = 1 THEN 0 ELSE -1 END AS RETURN_VALUE;
SELECT TStamp AS "@TStamp" FROM CASECases WHERE Object_ID = @Object_Id;
