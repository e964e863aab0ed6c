-- Sample rows of the stand-in's document database.
INSERT INTO logins VALUES ('jkowalski', 'Haslo123!', 'jkowalski', 1), ('anowak', 'Tajne456', 'anowak', 1),
  ('adms_slowniki', 'Slowniki2024', 'adms_slowniki', 1), ('adms_log', '<password>', 'adms_log', 1), ('gosc', 'Gosc789', NULL, 1),
  ('mzielinski', 'Zielony321', 'mzielinski', 0), ('adms_mapy', 'Mapy;Szyb=1&2', 'adms_mapy', 1);
INSERT INTO sysusers VALUES (1, 'dbo', 0), (5, 'jkowalski', 0), (6, 'anowak', 0), (7, 'adms_slowniki', 0), (8, 'adms_log', 0), (9, 'mzielinski', 0), (10, 'adms_mapy', 0), (16384, 'db_owner', 1),
  (16390, 'Mierniczowie', 1), (16391, 'Geolodzy', 1);
INSERT INTO sysmembers VALUES (16390, 5), (16390, 6), (16391, 6);

INSERT INTO CXDB_licenses VALUES (1, '5.2', '5.2.1', 'ADMS klient', 10, 'KWK Przykładowa S.A.', '', '', 'Ruch Zofia');
INSERT INTO CXDBVolumes VALUES ('ARCHIWUM01', 'D:\ADMS\Wolumen1', '\\ARCHIWUM01\Wolumen1', 1, 1, 1),
  ('ARCHIWUM02', 'D:\ADMS\Wolumen2', '\\ARCHIWUM02\Wolumen2', 0, 2, 0);
-- 5: document count (2 bytes), 10/25: link types, 15: phases, 30: language inserting, 35: default revision,
-- 40: structure extension, 45: history flags, 55: e-mail, 60: SMTP server, 65/70: SMTP account
INSERT INTO CXDBGlobalSettings VALUES (5, x'012C'), (10, x'01'), (15, CAST('''Robocza,Do zatwierdzenia,Zatwierdzona''' AS BLOB)),
  (25, x'FF'), (30, x'01'), (35, CAST('''00''' AS BLOB)), (40, CAST('''pdf''' AS BLOB)), (45, x'010100'),
  (55, CAST('''adms@kopalnia.example''' AS BLOB)), (60, CAST('''smtp.kopalnia.example''' AS BLOB)), (65, CAST('''adms''' AS BLOB)), (70, CAST('''''' AS BLOB));
INSERT INTO CXDBLanguages VALUES (0, 'polski', 'PL'), (1, 'English', 'EN');
INSERT INTO CXDBUsersGroups VALUES (5, 31, 'C', 3), (6, 40, 'B', 1), (7, 1, NULL, 0), (8, 1, NULL, 0);
INSERT INTO CXDBUserFunctions VALUES (5, 2, 1), (5, 3, 1), (5, 5, 0), (5, 6, 1), (5, 7, 1), (5, 21, 1), (5, 101, 1), (5, 201, 0),
  (6, 2, 1), (6, 3, 0);
INSERT INTO CXDBDocSettings VALUES (64);
INSERT INTO CXDBImages VALUES ('101', 'Mapy', x'424d460000000000000036000000280000000200000002000000010018000000000010000000130b0000130b0000000000000000000000800000800000000080000080000000');

INSERT INTO cxdbDocuments VALUES
  (1001, 'MP-ZOF-401-001', 'Mapa pokładu 401', '\ZOF\Mapy pokładowe', '00', 1, 5, '2024-03-05 10:15:00', 'Mapa wyrobisk pokładu 401', 10, 5),
  (1002, 'MP-BOR-900-001', 'Mapa poziomu 900', '\BOR\Mapy poziomów', '01', 1, 6, '2024-05-20 08:00:00', 'Mapa sytuacyjna poziomu 900', 11, NULL);
INSERT INTO CXDBAttribs VALUES (213, 'Pokład/Poziom', 2), (208, 'Pokład/Poziom BOR', 2), (300, 'SKALA', 0), (301, 'Rodzaj mapy', 2), (302, 'Wyrobisko', 2);
INSERT INTO CXDBDocAttribs VALUES (1001, 213, '401'), (1001, 300, '1:2000'),
  (1002, 208, 'poz. 900'), (1002, 300, '1:1000'), (1002, 301, 'sytuacyjna');
INSERT INTO CXDBDictEntries VALUES
  (1, 213, '401', 'poklad', 0, 0, 'pokład 401'), (2, 213, '403', 'poklad', 0, 0, 'pokład 403'), (3, 213, '405', 'poklad', 0, 0, 'pokład 405'),
  (4, 213, 'poz. 600', 'poziom', 0, 0, 'poziom 600'), (5, 213, 'poz. 750', 'poziom', 0, 0, 'poziom 750'),
  (6, 208, '510', 'poklad', 0, 0, 'pokład 510'), (7, 208, '512', 'poklad', 0, 0, 'pokład 512'), (8, 208, 'poz. 900', 'poziom', 0, 0, 'poziom 900'),
  (9, 301, 'sytuacyjna', '', 0, 0, 'mapa sytuacyjna'), (10, 301, 'wysokościowa', '', 0, 0, 'mapa wysokościowa'),
  (11, 302, 'W-1', 'chodniki', 0, 0, 'chodnik W-1'), (12, 302, 'W-1', 'sciany', 0, 0, 'ściana W-1'), (13, 302, 'W-2', 'sciany', 0, 0, 'ściana W-2');

INSERT INTO MJZ_DictEntries VALUES ('Ściana 401/1', 'sciany', 'ZOF', '401', 'N'), ('Ściana 401/2', 'sciany', 'ZOF', '401', 'N'),
  ('Ściana 403/1', 'sciany', 'ZOF', '403', 'N'), ('Chodnik B-12', 'chodniki', 'ZOF', '401', 'T'), ('Ściana 510/1', 'sciany', 'BOR', '510', 'N');

INSERT INTO CXDBObjects VALUES (100, 0, 'ZOF', 0, 'Z'), (110, 100, 'Mapy pokładowe', 1, 'MP'), (1001, 110, 'MP-ZOF-401-001', 2, NULL),
  (200, 0, 'BOR', 0, 'B'), (210, 200, 'Mapy poziomów', 1, 'MPZ'), (1002, 210, 'MP-BOR-900-001', 2, NULL);
INSERT INTO CXDBBlobs VALUES (501, 1001, '00', 1, 'MP-ZOF-401-001.dwg', 183452), (502, 1001, '00', 2, 'MP-ZOF-401-001.dwg', 190004),
  (503, 1002, '00', 1, 'MP-BOR-900-001.dwg', 95120), (504, 1002, '01', 1, 'MP-BOR-900-001.dwg', 101877);
INSERT INTO CXDBRevisions VALUES (1001, '00', 'Wydanie pierwsze', 5, '2024-03-05 10:15:00'),
  (1002, '00', 'Wydanie pierwsze', 6, '2024-05-20 08:00:00'), (1002, '01', 'Aktualizacja wyrobisk', 6, '2024-09-02 12:30:00');
INSERT INTO CMRelations VALUES (1002, 1001);
INSERT INTO CXDBProjects VALUES (100, 'ZOF', 'Ruch Zofia - dokumentacja mierniczo-geologiczna', 5, 1, '2020-01-01 00:00:00'),
  (200, 'BOR', 'Ruch Borowa - dokumentacja mierniczo-geologiczna', 6, 1, '2021-06-01 00:00:00');
INSERT INTO CXDBClasses VALUES (10, 0, 'MAPA_POKL', 'Mapa pokładowa', 0, 0, 0), (10, 0, 'MAPA_POKL', 'Seam map', 1, 0, 0),
  (11, 0, 'MAPA_POZ', 'Mapa poziomu', 0, 0, 0), (11, 0, 'MAPA_POZ', 'Level map', 1, 0, 0),
  (20, 0, 'PISMA', 'Pisma przychodzące', 0, 0, 0), (20, 0, 'PISMA', 'Incoming letters', 1, 0, 0),
  (21, 0, 'SKARGI', 'Skargi', 0, 0, 0), (21, 0, 'SKARGI', 'Complaints', 1, 0, 0);
INSERT INTO CASEClassExtendProp VALUES (20, 0, 14, 5, '2024-01-10 08:00:00', 5, '2024-01-10 08:00:00', 0), (21, 0, 30, 6, '2024-02-01 09:00:00', 6, '2024-02-01 09:00:00', 0);
-- the surveyors' group may create letters; only anowak complaints
INSERT INTO VUsersCreateCase VALUES (20, 16390), (21, 6);
INSERT INTO CXDBACEs VALUES (100, 5, 15), (200, 5, 1), (100, 6, 1), (200, 6, 3), (1002, 6, 11);

INSERT INTO CXDBLoginLog VALUES (5, '2024-06-03 07:12:00', 1), (6, '2024-06-03 07:40:00', 1), (6, '2024-06-04 06:58:00', 0), (5, '2024-06-10 08:05:00', 1);
INSERT INTO CXDBSequences VALUES
  (1, 0, 'ZOF/MP/%yyd/%4d', 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 1, 1),
  (2, 1, NULL, 1, '', '+0', '-', '/', 'DOK', 3, '.dwg', 1, 1),
  (3, 1, NULL, 0, 'Pisma przychodzące:PP', '-1', '-', '-', 'SPR', 2, '', 1, 1),
  (4, 0, 'T%1d', 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 1, 8),
  (5, 1, NULL, 0, '', '+0', '_', '_', 'BARDZO-DLUGA-NAZWA-DOKUMENTACJI-MIERNICZEJ', 3, '.dwg', 1, 1),
  (6, 0, 'X%1d', 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 1, 10);
INSERT INTO CXDBOpinionSessions VALUES (31, 1001, 1, '2024-04-01 09:00:00'), (32, 1001, 0, '2024-10-01 09:00:00'), (33, 1002, 1, '2024-07-01 09:00:00');
INSERT INTO CXDBConsultRequests VALUES (41, 1001, 6, 5, '2024-10-15 00:00:00', 0), (42, 1001, 5, 6, '2024-10-20 00:00:00', 1), (43, 1002, 5, 6, '2024-11-05 00:00:00', 0);
INSERT INTO CXDBAppPhases VALUES (61, 1, 1, 'Sprawdzenie', 6), (62, 1, 2, 'Zatwierdzenie', 5), (63, 2, 1, 'Zatwierdzenie kierownika', 5);
INSERT INTO CXDBDvrPhases VALUES (71, 1, 1, 'Dział mierniczy', 5), (72, 1, 2, 'Dział geologiczny', 6), (73, 1, 3, 'Archiwum', 5);
INSERT INTO CASECases VALUES (3001, 'SPR-PP-01', 1, 20, x'00000000000007D1'), (3002, 'SPR-PP-02', 3, 20, x'00000000000007D2');
INSERT INTO CASEStatusNames VALUES (1, 0, 'Otwarta'), (1, 1, 'Open'), (2, 0, 'Zawieszona'), (2, 1, 'Suspended'), (3, 0, 'Zamknięta'), (3, 1, 'Closed');
INSERT INTO CXDBPowRodzaj VALUES (1, 'Nowa wersja'), (2, 'Zatwierdzenie'), (3, 'Prośba o opinię');
INSERT INTO CXDBEmailStuff VALUES (1001, 5, 1, 'j.kowalski@kopalnia.example'), (1001, 6, 2, 'a.nowak@kopalnia.example'), (1002, 6, 1, 'a.nowak@kopalnia.example');
INSERT INTO CXDBReports VALUES (81, 1, 'Poprawne logowania', 'RaportCorrectLog'), (82, 1, 'Błędne logowania', 'RaportInCorrectLog'), (83, 2, 'Historia wydruków', 'spCXDB_EnumHistoryPrintRec');
INSERT INTO CXDBHistoryPrint VALUES (91, 1001, 5, '00', 1, '2024-05-06 11:00:00'), (92, 1001, 6, '00', 2, '2024-08-12 14:30:00'), (93, 1002, 6, '01', 1, '2024-09-03 10:00:00');
INSERT INTO CXDBLocalization VALUES ('frmSetAttribs_msg', '<messages>
<message><identyfikator>blad</identyfikator><tekst_0>Błąd</tekst_0><tekst_1>Error</tekst_1></message>
<message><identyfikator>ostrzezenie</identyfikator><tekst_0>Ostrzeżenie</tekst_0><tekst_1>Warning</tekst_1></message>
<message><identyfikator>nazwaPlikuJestZaDluga</identyfikator><tekst_0>Nazwa pliku jest za długa.</tekst_0><tekst_1>The file name is too long.</tekst_1></message>
<message><identyfikator>przycietoNazweDokumentu</identyfikator><tekst_0>Przycięto nazwę dokumentu.</tekst_0><tekst_1></tekst_1></message>
<message><identyfikator>wystapilProblemPrzyGenerowaniuNazwy</identyfikator><tekst_0>Wystąpił problem przy generowaniu nazwy.</tekst_0><tekst_1>The name could not be generated.</tekst_1></message>
<message><identyfikator>a &amp; b</identyfikator><tekst_0>&lt;a&gt; i b</tekst_0></message>
</messages>');
INSERT INTO CXDBGlobalSettingsXML VALUES ('UserSettings', 0, '<UserSettings><PreviewON>true</PreviewON><PreviewON_lock>true</PreviewON_lock><checkDelFile>false</checkDelFile><NotSaveReadOnly>true</NotSaveReadOnly><NotSaveReadOnly_lock>true</NotSaveReadOnly_lock></UserSettings>'),
  ('UserSettings', 5, '<UserSettings><PreviewON>false</PreviewON><checkDelFile>true</checkDelFile><checkDelFile_lock>true</checkDelFile_lock><NotSaveReadOnly>false</NotSaveReadOnly><ValmetraNameInSave>true</ValmetraNameInSave></UserSettings>');
