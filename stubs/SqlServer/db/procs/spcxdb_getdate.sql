-- the server's date: now, or moved by @count days (addD), weeks (addW), months (addM) or minutes (addMin)
SELECT CASE COALESCE(@type, '')
  WHEN 'addD' THEN datetime('now', 'localtime', @count || ' days')
  WHEN 'addW' THEN datetime('now', 'localtime', (7 * @count) || ' days')
  WHEN 'addM' THEN datetime('now', 'localtime', @count || ' months')
  WHEN 'addMin' THEN datetime('now', 'localtime', @count || ' minutes')
  ELSE datetime('now', 'localtime') END AS Data;
