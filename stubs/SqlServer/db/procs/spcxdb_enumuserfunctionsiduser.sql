SELECT User_ID, ID_Function, State FROM CXDBUserFunctions WHERE User_ID = @User_id ORDER BY ID_Function;
