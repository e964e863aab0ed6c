-- 1 when the user is one of the comma-separated users or groups in @Users_ids, or a member of such a group
SELECT groupuid FROM sysmembers WHERE memberuid = @User_id;
SELECT CASE WHEN instr(',' || replace(@Users_ids, ' ', '') || ',', ',' || @User_id || ',') > 0
  OR EXISTS (SELECT 1 FROM sysmembers WHERE memberuid = @User_id AND instr(',' || replace(@Users_ids, ' ', '') || ',', ',' || groupuid || ',') > 0)
  THEN 1 ELSE 0 END AS RETURN_VALUE;
