-- an empty filter matches every row; @ignoruj picks entries by their ignore flag (T/N)
SELECT name FROM MJZ_DictEntries
WHERE (COALESCE(@paleta, '') = '' OR upper(paleta) = upper(@paleta))
  AND (COALESCE(@zaklad_nazwa, '') = '' OR upper(zaklad_nazwa) = upper(@zaklad_nazwa))
  AND (COALESCE(@poklad, '') = '' OR upper(poklad) = upper(@poklad))
  AND (COALESCE(@ignoruj, '') = '' OR upper(ignoruj) = upper(@ignoruj))
ORDER BY name;
