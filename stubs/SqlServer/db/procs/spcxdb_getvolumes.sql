-- every volume (@Volume_ID -1) or one
SELECT Volume_ID, SrvName, SrvDir, UNCPath, byIIS, Active FROM CXDBVolumes WHERE @Volume_ID = -1 OR Volume_ID = @Volume_ID ORDER BY Volume_ID;
