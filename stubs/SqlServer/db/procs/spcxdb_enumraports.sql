SELECT Report_ID, GuidRap, Name, ProcName FROM CXDBReports WHERE GuidRap = @GuidRap ORDER BY Report_ID;
