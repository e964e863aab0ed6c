SELECT Class_ID, Parent_ID, Name, title, Language_id, static, Showtype FROM CXDBClasses
WHERE Class_ID = @Class_ID AND Language_id = @Language_id;
