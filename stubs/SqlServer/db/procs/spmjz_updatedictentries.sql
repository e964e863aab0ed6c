UPDATE MJZ_DictEntries SET ignoruj = @ignoruj WHERE name = @name;
