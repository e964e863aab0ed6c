SELECT key, xml FROM CXDBLocalization WHERE key = @key;
