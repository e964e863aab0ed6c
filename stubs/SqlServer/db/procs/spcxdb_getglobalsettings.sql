SELECT prop_id, value FROM CXDBGlobalSettings ORDER BY prop_id;
