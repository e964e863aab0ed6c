-- Tables of the stand-in's document database (SQLite). Column types follow SQL Server's,
-- so that the stand-in sends them as the kernel reads them (uid as smallint, value as varbinary).

-- SQL logins of the server; a login whose db_user is NULL has no database user and runs as guest;
-- view_server_state is what HAS_PERMS_BY_NAME(null, null, 'view server state') answers for the login
CREATE TABLE logins (loginname varchar(128), password varchar(128), db_user varchar(128), view_server_state bit);
CREATE TABLE sysusers (uid smallint, name varchar(128), isgroup bit);
CREATE VIEW Vsysusers AS SELECT uid, name FROM sysusers WHERE isgroup = 0;
CREATE VIEW Vsysusers_ALL AS SELECT uid, name, isgroup FROM sysusers;
CREATE TABLE sysmembers (groupuid smallint, memberuid smallint);

CREATE TABLE CXDB_licenses (id int, wersja varchar(20), wersja_net varchar(20), nazwa_pod varchar(50), number int, podmiot varchar(100), klucz varchar(10), klucz_net varchar(512), oddzial varchar(50));
CREATE TABLE CXDBVolumes (SrvName varchar(128), SrvDir varchar(255), UNCPath varchar(255), byIIS smallint, Volume_ID int, Active bit);
CREATE TABLE CXDBGlobalSettings (prop_id int, value varbinary(64));
CREATE TABLE CXDBLanguages (language_id int, name varchar(50), shortName varchar(10));
CREATE TABLE CXDBUsersGroups (User_ID int, UserAppPrivs int, EmailPwd varchar(10), NumIlZD int);
CREATE TABLE CXDBUserFunctions (User_ID int, ID_Function int, State int);
CREATE TABLE CXDBDocSettings (MaxDocLength int);
CREATE TABLE CXDBImages (ID varchar(50), GroupName varchar(50), Image varbinary);
CREATE TABLE CXDBLoginLog (User_ID int, LoggedAt datetime, Correct bit);

CREATE TABLE cxdbDocuments (Object_ID int, Name varchar(64), Title varchar(255), Path varchar(255), Revision varchar(8), Status int, CreatedBy int, CreatedAt datetime, Description text, Class_ID int, CheckedOutBy int);
CREATE TABLE CXDBAttribs (Attrib_ID int, Name varchar(64), Type int);
CREATE TABLE CXDBDocAttribs (Object_ID int, Attrib_ID int, Value varchar(255));
CREATE TABLE CXDBDictEntries (dic_ID int, Attrib_ID int, Value varchar(255), GrupTile varchar(64), Language_id int, Parent_id int, description varchar(255));

-- dictionaries of the mine's drawing tools (spMJZ_*)
CREATE TABLE MJZ_DictEntries (name varchar(64), paleta varchar(64), zaklad_nazwa varchar(64), poklad varchar(64), ignoruj varchar(16));

-- the object tree (0 project, 1 folder, 2 document), files, revisions, classes and access rights
CREATE TABLE CXDBObjects (Object_ID int, Parent_ID int, Name varchar(64), ObjType int, ObjectSeqName varchar(64));
CREATE TABLE CXDBBlobs (Blob_ID int, Object_ID int, Revision varchar(8), Version int, FileName varchar(255), FileSize int);
CREATE TABLE CXDBRevisions (Object_ID int, Revision varchar(8), Description varchar(255), CreatedBy int, CreatedAt datetime);
CREATE TABLE CMRelations (Object_ID int, Related_ID int);
CREATE TABLE CXDBProjects (Object_ID int, Name varchar(64), Title varchar(255), Manager_ID int, Status int, StartDate datetime);
CREATE TABLE CXDBClasses (Class_ID int, Parent_ID int, Name varchar(64), title varchar(255), Language_id int, static bit, Showtype int);
CREATE VIEW CX_ClassTreeView AS SELECT * FROM CXDBClasses;
-- case classes with their properties, and who (a user or a group) may create cases in them
CREATE TABLE CASEClassExtendProp (Class_ID int, IstrObject_ID int, DeadLine int, CreatedBy int, CreatedAt datetime, ModifiedBy int, ModifiedAt datetime, SzabObject_ID int);
CREATE TABLE VUsersCreateCase (Class_id int, user_id int);
-- privileges: 1 read, 2 write, 4 delete, 8 approve; an object without its own entry inherits its parent's
CREATE TABLE CXDBACEs (Object_ID int, User_ID int, Privs int);

-- numbering: sequences (type 0 a ready format, else built from the path), the counter of each format
CREATE TABLE CXDBSequences (Sequence_ID int, SeqType int, FormatString varchar(100), UseObjectSeq int, SeqParsename varchar(255), Pozycja varchar(10),
  Sep1 varchar(10), Sep2 varchar(10), Przedrostek varchar(20), Dlugosc int, Zarostek varchar(20), Increment int, Seed int);
CREATE TABLE CXDBNameCounters (Format varchar(100), LastValue int);
-- opinions, consultations, approval and delivery paths, cases, notifications, reports, print history
CREATE TABLE CXDBOpinionSessions (Session_ID int, Object_ID int, Status int, CreatedAt datetime);
CREATE TABLE CXDBConsultRequests (Request_ID int, Object_ID int, User_ID int, RequestedBy int, Deadline datetime, Status int);
CREATE TABLE CMApprovals (Object_ID int, Revision varchar(8), Version int, Path_ID int, Comment varchar(255), User_ID int, AppOrign varchar(1), ApprovedAt datetime);
CREATE TABLE CXDBAppPhases (Phase_ID int, Path_ID int, PhaseNo int, Name varchar(64), User_ID int);
CREATE TABLE CXDBDvrPhases (Phase_ID int, Path_ID int, PhaseNo int, Name varchar(64), User_ID int);
CREATE TABLE CASECases (Object_ID int, Name varchar(64), Status int, Class_ID int, TStamp varbinary(8));
CREATE TABLE CASEStatusNames (Status int, Language_id int, Name varchar(64));
CREATE TABLE CXDBPowRodzaj (rodzaj_id int, nazwa varchar(64));
CREATE TABLE CXDBEmailStuff (Object_ID int, User_ID int, Rodzaj_ID int, Email varchar(128));
CREATE TABLE CXDBReports (Report_ID int, GuidRap int, Name varchar(128), ProcName varchar(64));
CREATE TABLE CXDBHistoryPrint (Printid int, Object_ID int, User_ID int, Revision varchar(8), Version int, PrintedAt datetime);
-- form texts and messages per language (localisation XML), and XML settings globally (user 0) or per user
CREATE TABLE CXDBLocalization (key varchar(50), xml text);
CREATE TABLE CXDBGlobalSettingsXML (key varchar(50), user_id int, xml text);
