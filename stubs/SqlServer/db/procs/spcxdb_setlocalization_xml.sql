DELETE FROM CXDBLocalization WHERE key = @key;
INSERT INTO CXDBLocalization (key, xml) VALUES (@key, @xml);
