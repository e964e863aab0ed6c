-- the next number of the format (%<width>d) goes in its place: the last number of this format plus @Skok, the
-- first one @Seed; for a document (@Isdoc 1) numbers whose name a document already has are passed over.
-- The return value is -1, with no name, when the number no longer fits the width.
INSERT INTO CXDBNameCounters (Format, LastValue)
  SELECT @a, CAST(@Seed AS int) - CAST(@Skok AS int) WHERE NOT EXISTS (SELECT 1 FROM CXDBNameCounters WHERE Format = @a);
CREATE TEMP TABLE IF NOT EXISTS generated (Name varchar(255), n int, fits int);
DELETE FROM generated;
WITH RECURSIVE
  f(width, head, tail) AS (SELECT CAST(substr(@a, instr(@a, '%') + 1, instr(substr(@a, instr(@a, '%')), 'd') - 2) AS int),
    substr(@a, 1, instr(@a, '%') - 1), substr(@a, instr(@a, '%') + instr(substr(@a, instr(@a, '%')), 'd'))),
  c(n, k) AS (SELECT LastValue + CAST(@Skok AS int), 0 FROM CXDBNameCounters WHERE Format = @a
    UNION ALL SELECT n + CAST(@Skok AS int), k + 1 FROM c WHERE k < 1000),
  names(Name, n) AS (SELECT f.head || printf('%0' || f.width || 'd', c.n) || f.tail, c.n FROM c, f)
INSERT INTO generated SELECT Name, n, length(CAST(n AS text)) <= (SELECT width FROM f) FROM names
  WHERE COALESCE(@Isdoc, '') <> '1' OR NOT EXISTS (SELECT 1 FROM cxdbDocuments d WHERE d.Name = names.Name)
  ORDER BY n LIMIT 1;
UPDATE CXDBNameCounters SET LastValue = (SELECT n FROM generated) WHERE Format = @a AND (SELECT fits FROM generated) = 1;
SELECT Name FROM generated WHERE fits = 1;
SELECT CASE WHEN (SELECT fits FROM generated) = 1 THEN 0 ELSE -1 END AS RETURN_VALUE;
