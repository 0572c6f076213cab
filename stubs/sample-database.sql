-- A small old-format ManicTime database (ManicTime.sdf) in SQLite syntax, for trying the migrator and for the tests:
--   sqlite3 ManicTime.sdf < stubs/sample-database.sql
-- It holds every table and column the migration reads (the reader's SQL in src/**/SourceDatabaseReader*.cs and the
-- 'source reader' ids of src/ResourceStrings.cs). Times: [Activity].[StartIndex]/[EndIndex] are Unix seconds (UTC).
-- Keys of the document folders and computer-usage groups are Sha512Helper.Compute (lowercase hex) of
-- "Websites", "Files", "ManicTime/Active", "ManicTime/Away", "ManicTime/SessionLocked", "ManicTime/PowerOff".

CREATE TABLE [Setting] ([Name] TEXT PRIMARY KEY, [Value] TEXT);
CREATE TABLE [AppSettings] ([Name] TEXT PRIMARY KEY, [StringValue] TEXT);
CREATE TABLE [Sequences] ([SeqName] TEXT PRIMARY KEY, [SeqValue] INTEGER);
CREATE TABLE [TimeLine] ([Id] INTEGER PRIMARY KEY, [TypeName] TEXT, [DisplayName] TEXT, [DisplayOrder] INTEGER, [GenericTypeName] TEXT,
  [SourceTypeName] TEXT, [SourceAddress] TEXT, [UpdateInterval] INTEGER, [TextData] TEXT);
CREATE TABLE [Folder] ([Id] INTEGER PRIMARY KEY, [KEY] TEXT, [OriginalKEY] TEXT, [FolderType] INTEGER, [FolderColor] INTEGER,
  [FolderColorAutomatic] INTEGER, [DateTimeId] INTEGER, [TimeLineId] INTEGER, [GroupId] INTEGER, [GroupIsManual] INTEGER, [GroupName] TEXT,
  [GroupKEY] TEXT, [Brand] TEXT, [Model] TEXT, [Language] TEXT, [MigrationId] INTEGER, [ImportedActivityFolder] INTEGER,
  [ImportedActivityGroupId] INTEGER, [ImportedActivityGroupName] TEXT, [SensorId] INTEGER, [SensorName] TEXT);
CREATE TABLE [Group] ([Id] INTEGER PRIMARY KEY, [Name] TEXT, [Key] TEXT, [Icon] BLOB, [Color] INTEGER, [DisplayName] TEXT, [Version] INTEGER,
  [IsExpanded] INTEGER, [Visualization] TEXT, [ColorAutomatic] INTEGER, [ParentGroupId] INTEGER, [ParentKey] TEXT, [MetaType] INTEGER);
CREATE TABLE [GroupList] ([Id] INTEGER PRIMARY KEY, [GroupId] INTEGER, [ListGroupDocument] TEXT);
CREATE TABLE [Activity] ([Id] INTEGER PRIMARY KEY, [KEY] TEXT, [DateTimeId] INTEGER, [StartIndex] INTEGER, [EndIndex] INTEGER,
  [TimeLineId] INTEGER, [EndsWithBreak] INTEGER, [GroupId] INTEGER, [GroupIsManual] INTEGER, [GroupName] TEXT, [GroupKEY] TEXT,
  [FolderKEY] TEXT, [OriginalFolderKEY] TEXT, [Text] TEXT, [OriginalGroupId] INTEGER, [OriginalStartIndex] INTEGER, [OriginalText] TEXT,
  [FolderNumber] INTEGER);
CREATE TABLE [Server] ([Id] INTEGER PRIMARY KEY, [Url] TEXT, [Username] TEXT, [Password] TEXT, [LastSyncTime] TEXT, [ApproveTagsType] INTEGER,
  [Identifier] TEXT, [Name] TEXT, [BaseUri] TEXT, [ApiKey] TEXT, [CreatedAt] TEXT, [LastModifiedAt] TEXT);
CREATE TABLE [TimelineShare] ([Identifier] TEXT PRIMARY KEY, [Name] TEXT, [Data] TEXT, [DownloadId] TEXT, [CreatedAt] TEXT, [LastModifiedAt] TEXT);
CREATE TABLE [TagShortcut] ([Id] INTEGER PRIMARY KEY, [Prefix] TEXT, [Settings] TEXT, [Description] TEXT, [Name] TEXT);
CREATE TABLE [TagSourceInstance] ([Id] INTEGER PRIMARY KEY, [Data] TEXT, [Name] TEXT, [Path] TEXT, [UpdatedAt] TEXT, [DeletedAt] TEXT);
CREATE TABLE [TagSourceInstanceCache] ([Id] INTEGER PRIMARY KEY, [Data] TEXT, [Name] TEXT, [Key] TEXT, [CreatedAt] TEXT);
CREATE TABLE [FreshBooksDailyTimeEntryPerProject] ([Date] TEXT, [ProjectId] TEXT, [Data] TEXT, [AccountId] TEXT,
  [TimeEntriesPerProjectSinceStartOfDayData] TEXT, [TimeEntriesPerProjectSinceStartOfDayDataUpdatedAt] TEXT, [PostedTimeEntriesPerProjectData] TEXT,
  [PostedTimeEntriesPerProjectDataUpdatedAt] TEXT, [PostedInfoPerTimelineItemData] TEXT, [PostedInfoPerTimelineItemDataUpdatedAt] TEXT,
  [ExportedTimelineItemData] TEXT, PRIMARY KEY ([Date], [ProjectId]));
CREATE TABLE [StatisticsGroup] ([Id] INTEGER PRIMARY KEY, [Key] TEXT, [DisplayName] TEXT, [ParentKey] TEXT);
CREATE TABLE [Statistics] ([Id] INTEGER PRIMARY KEY, [StatisticsGroupId] INTEGER, [Key] TEXT, [TimeLineId] INTEGER, [StartTime] INTEGER,
  [EndTime] INTEGER, [CarryOverStart] INTEGER, [CarryOverEnd] INTEGER, [QueryStarted] TEXT, [QueryEnded] TEXT, [ComplexQuery] TEXT,
  [FolderResults] TEXT, [ActivityResults] TEXT, [FilterResult0] TEXT, [FilterResult1] TEXT, [FilterResult2] TEXT, [FilterResult3] TEXT,
  [FilterResult4] TEXT, [FilterResult5] TEXT, [FilterResult6] TEXT, [FilterResult7] TEXT, [FilterResult8] TEXT, [FilterResult9] TEXT,
  [AS] TEXT, [FS] TEXT, [Q0] TEXT, [Q1] TEXT, [Q2] TEXT, [Description] TEXT);
CREATE TABLE [StatisticsTop] ([TimeLineID] INTEGER, [Key] TEXT, [SamplingStart] TEXT, [SamplingEnd] TEXT, [MaxCountData] TEXT,
  [CoverageIndex] INTEGER, [MaxCount] INTEGER, [LastUpdated] TEXT, [LastUpdatedEnd] TEXT, [QueryType] INTEGER, [MaximumQueryResults] INTEGER,
  [FolderStatistics] TEXT, [ActivityStatistics] TEXT);

INSERT INTO [Setting] ([Name], [Value]) VALUES
  ('Manictime.Core.Settings, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null', '{"DatabaseId":"5f0c8d1e-2b7a-4c61-9a3e-7d2b1c0e4f58","InstanceName":"Default","IsDefaultInstanceName":true,"DataFolder":"C:\\Users\\me\\AppData\\Local\\Finkit\\ManicTime","IsCustomDataFolder":false,"ConnectionString":"Data Source=C:\\Users\\me\\AppData\\Local\\Finkit\\ManicTime\\ManicTime.sdf;Persist Security Info=False;"}'),
  ('Manictime.LastActiveTagController, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null', '{"ActiveController":"Stopwatch"}'),
  ('Manictime.LastStopwatchTag, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null', '{"Tags":["Project A","Design"],"Notes":"mockups"}'),
  ('Manictime.LastTimerDurations, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null', '{"DurationList":[{"Key":"Tea","Value":"00:04:00"},{"Key":"Focus","Value":"01:30:00"}]}'),
  ('Migrator.PinnedTagsDocument', '{"PinnedTags":[{"Tags":["Project A"],"Notes":null},{"Tags":["Internal","Meetings"],"Notes":"weekly"}]}'),
  ('Manictime.TimeSheet.1', '{"Name":"Weekly","NameTranslationKey":null,"Title":"Weekly applications","DateRangeViewSave":{"DateRangeType":1,"From":0,"To":0},"TotalByViewSave":2,"ColumnsViewSave":{"IncludeComments":true,"HideZeroResultColumns":false,"ColumnTypes":[1,2]},"TimelineSelectViewSave":{"SelectedTimelines":["3","2"]},"RoundViewSave":{"EnableRounding":true,"RoundingPrecision":15,"RoundingOption":0,"NeverRoundToZero":true},"Filter":null,"UseTimeFormat":true,"IsEntireSeries":0,"Report":{"Interval":1,"ResultRows":50,"ExcludedLabels":["Away"]},"Columns":{"SelectedColumns":["3-Applications","2"]},"Display":{"RowsSorting":1,"ShowActivityTime":true,"ShowTimelineTime":1,"ShowTimelineTimePercentage":false},"ShowTimelineTimePercentageWithConversion":false,"ShowWorkTime":true,"GroupByRows":false}'),
  ('Manictime.TimeSheet.2', '{"Name":"Monthly","NameTranslationKey":null,"Title":"Monthly computer usage","DateRangeViewSave":{"DateRangeType":2,"From":0,"To":0},"TotalByViewSave":2,"ColumnsViewSave":{"IncludeComments":true,"HideZeroResultColumns":false,"ColumnTypes":[1,2]},"TimelineSelectViewSave":{"SelectedTimelines":["1"]},"RoundViewSave":{"EnableRounding":true,"RoundingPrecision":15,"RoundingOption":0,"NeverRoundToZero":true},"Filter":null,"UseTimeFormat":true,"IsEntireSeries":1,"Report":{"Interval":1,"ResultRows":50,"ExcludedLabels":[]},"Columns":{"SelectedColumns":["1-ComputerUsage","3"]},"Display":{"RowsSorting":0,"ShowActivityTime":true,"ShowTimelineTime":1,"ShowTimelineTimePercentage":false},"ShowTimelineTimePercentageWithConversion":false,"ShowWorkTime":true,"GroupByRows":false}');

INSERT INTO [AppSettings] ([Name], [StringValue]) VALUES
  ('Pomodoro.LastPomodoroTag', '{"WorkTag":{"Tags":["Project A"],"Notes":"focus"},"BreakTag":{"Tags":["Break"],"Notes":null}}'),
  ('Widget.Search.Settings.ControlSettingsIds', '{"Searches":[{"ViewTimelineId":3,"Time":"devenv"},{"ViewTimelineId":2,"Time":"github.com"}]}'),
  ('QuickBooks.Export.Settings', '{"UsernameIsValid":true,"Username":"qb-user","PasswordIsValid":true,"Password":"qb-pass","RealmIdIsValid":true,"RealmId":"4620816365","ActivityProjectSourceId":"3","ClientProjectSourceId":"1","UseCustomerQuantityValue":false,"CustomerQuantityValue":null,"UseCustomerRateValue":true,"CustomerRateValue":"75","UseTaskSource":false}');

INSERT INTO [Sequences] ([SeqName], [SeqValue]) VALUES
  ('TagSourceInstance', 4);

INSERT INTO [TimeLine] ([Id], [TypeName], [DisplayName], [DisplayOrder], [GenericTypeName], [SourceTypeName], [SourceAddress], [UpdateInterval], [TextData]) VALUES
  (1, 'ManicTime/ComputerUsage', 'Computer usage', 1, 'ManicTime/ComputerUsage', 'ManicTime/Local', NULL, 0, NULL),
  (2, 'ManicTime/Documents', 'Documents', 3, 'ManicTime/Documents', 'ManicTime/Local', NULL, 0, NULL),
  (3, 'ManicTime/Applications', 'Applications', 2, 'ManicTime/Applications', 'ManicTime/Local', NULL, 0, NULL),
  (4, 'ManicTime/AutoTags', 'Auto tags', 4, 'ManicTime/AutoTags', 'ManicTime/AutoTagTimeline', NULL, 300, '{"joinAdjacentActivities":true,"mergeGapSeconds":60,"combinatorType":1,"executionOrder":20,"isEnabled":true,"autoTagTimelineRootRules":[{"name":"Rule 1","tags":["Work"]}],"pausingApplicationList":["notepad.exe"]}');

INSERT INTO [Folder] ([Id], [KEY], [OriginalKEY], [FolderType], [FolderColor], [FolderColorAutomatic], [DateTimeId], [TimeLineId], [GroupId], [GroupIsManual], [GroupName], [GroupKEY], [Brand], [Model], [Language], [MigrationId], [ImportedActivityFolder], [ImportedActivityGroupId], [ImportedActivityGroupName], [SensorId], [SensorName]) VALUES
  (1, '05d5793a6f68bf879804a962a22a1fe744c52116d7c4efad331f2565f0f8874cb0db79bc7f3e6e457af6c387a62e592a6dd07e50688d2bc030d076d9a5b9013e', '05d5793a6f68bf879804a962a22a1fe744c52116d7c4efad331f2565f0f8874cb0db79bc7f3e6e457af6c387a62e592a6dd07e50688d2bc030d076d9a5b9013e', 1, -16744448, 0, 20240115, 2, 8, 0, 'Websites', NULL, NULL, NULL, 'en', NULL, 0, NULL, NULL, NULL, NULL),
  (2, '9b8bea265d3f15345758dde8699c9a564a47760a064f16382bc1e1d64b46d00dbbaea4b99e6bbcb247213e2167a00ea24b8c0e0fafc5a1b28764e834072bf00e', '9b8bea265d3f15345758dde8699c9a564a47760a064f16382bc1e1d64b46d00dbbaea4b99e6bbcb247213e2167a00ea24b8c0e0fafc5a1b28764e834072bf00e', 2, -23296, 0, 20240115, 2, 9, 0, 'Files', NULL, NULL, NULL, 'en', NULL, 0, NULL, NULL, NULL, NULL),
  (3, 'Applications', 'Applications', 0, -8355712, 0, 20240115, 3, 5, 0, 'Applications', NULL, NULL, NULL, 'en', NULL, 0, NULL, NULL, NULL, NULL);

INSERT INTO [Group] ([Id], [Name], [Key], [Icon], [Color], [DisplayName], [Version], [IsExpanded], [Visualization], [ColorAutomatic], [ParentGroupId], [ParentKey], [MetaType]) VALUES
  (1, 'Active', '82bdd2e88efc115e78686fcf5d3de9cf7d05a39c5d57093f05129edfb857e1624220aeaa564e12543d14678376a273d2b598616e948446c1552949e93e79b642', NULL, -16711936, 'Active', 1, 0, NULL, 0, NULL, NULL, 0),
  (2, 'Away', 'f19b54dee552e6348c3a5381beed3f48dbfba666a6bfbe58315c65918c4273760a4a0760134498301496afff130517c0d56014fbe89d7c76d503465d59af62d0', NULL, -256, 'Away', 1, 0, NULL, 0, NULL, NULL, 0),
  (3, 'SessionLocked', '4db741c55431d03ed9716768848ac6ed88a3d864b532fa7d182bfff685d83530ab86d155bb24e9cddd2ba8038fc064305189c35c62870e4df4697f4190f333d4', NULL, -8355712, 'SessionLocked', 1, 0, NULL, 0, NULL, NULL, 0),
  (4, 'PowerOff', 'c7b37dcfe16f211d68c101a615d7309e24bd8c84428475c042e09b244024d3fcb9c8b45d27c217482a3d8f4984837fba2f040be833e70881b1589a0824a4a9cd', NULL, -16777216, 'PowerOff', 1, 0, NULL, 0, NULL, NULL, 0),
  (5, 'chrome.exe', 'ManicTime/Applications/chrome.exe', NULL, -14575885, 'chrome.exe', 1, 0, NULL, 1, 3, 'Applications', 0),
  (6, 'devenv.exe', 'ManicTime/Applications/devenv.exe', NULL, -6543440, 'devenv.exe', 1, 0, NULL, 1, 3, 'Applications', 0),
  (7, 'outlook.exe', 'ManicTime/Applications/outlook.exe', NULL, -16748352, 'outlook.exe', 1, 0, NULL, 1, 3, 'Applications', 0),
  (8, 'github.com', 'ManicTime/WebSite/github.com', NULL, -15132390, 'github.com', 1, 0, NULL, 1, 1, '05d5793a6f68bf879804a962a22a1fe744c52116d7c4efad331f2565f0f8874cb0db79bc7f3e6e457af6c387a62e592a6dd07e50688d2bc030d076d9a5b9013e', 0),
  (9, 'report.docx', 'ManicTime/File/report.docx', NULL, -14776091, 'report.docx', 1, 0, NULL, 1, 2, '9b8bea265d3f15345758dde8699c9a564a47760a064f16382bc1e1d64b46d00dbbaea4b99e6bbcb247213e2167a00ea24b8c0e0fafc5a1b28764e834072bf00e', 0);

INSERT INTO [GroupList] ([Id], [GroupId], [ListGroupDocument]) VALUES
  (1, 5, '[5,6]'),
  (2, 6, '[6,7]');

INSERT INTO [Activity] ([Id], [KEY], [DateTimeId], [StartIndex], [EndIndex], [TimeLineId], [EndsWithBreak], [GroupId], [GroupIsManual], [GroupName], [GroupKEY], [FolderKEY], [OriginalFolderKEY], [Text], [OriginalGroupId], [OriginalStartIndex], [OriginalText], [FolderNumber]) VALUES
  (1, 'a1', 20240115, 1705309200, 1705320000, 1, 0, 1, 0, NULL, NULL, NULL, NULL, 'Active', NULL, 1705309200, NULL, NULL),
  (2, 'a2', 20240115, 1705320000, 1705323600, 1, 0, 2, 0, NULL, NULL, NULL, NULL, 'Away', NULL, 1705320000, NULL, NULL),
  (3, 'a3', 20240115, 1705323600, 1705338000, 1, 0, 1, 0, NULL, NULL, NULL, NULL, 'Active', NULL, 1705323600, NULL, NULL),
  (4, 'a4', 20240115, 1705310100, 1705311900, 2, 0, 8, 0, NULL, NULL, NULL, NULL, 'github.com - pull requests', NULL, 1705310100, NULL, NULL),
  (5, 'a5', 20240115, 1705312800, 1705316400, 2, 0, 9, 0, NULL, NULL, NULL, NULL, 'report.docx', NULL, 1705312800, NULL, NULL),
  (6, 'a6', 20240115, 1705309200, 1705312800, 3, 0, 5, 0, NULL, NULL, NULL, NULL, 'GitHub - Google Chrome', NULL, 1705309200, NULL, NULL),
  (7, 'a7', 20240115, 1705312800, 1705320000, 3, 0, 6, 0, NULL, NULL, NULL, NULL, 'Migrator - Visual Studio', NULL, 1705312800, NULL, 1),
  (8, 'a8', 20240115, 1705323600, 1705327200, 3, 0, 7, 0, NULL, NULL, NULL, NULL, 'Inbox - Outlook', NULL, 1705323600, NULL, 2),
  (9, 'a9', 20240115, 1705309200, 1705320000, 4, 0, NULL, 0, NULL, NULL, NULL, NULL, 'Work', NULL, 1705309200, NULL, NULL),
  (10, 'a10', 20240115, 1705323600, 1705338000, 4, 0, NULL, 0, NULL, NULL, NULL, NULL, 'Work', NULL, 1705323600, NULL, NULL);

INSERT INTO [Server] ([Id], [Url], [Username], [Password], [LastSyncTime], [ApproveTagsType], [Identifier], [Name], [BaseUri], [ApiKey], [CreatedAt], [LastModifiedAt]) VALUES
  (1, 'http://localhost:8080/', 'me', 'local-secret', '2024-01-15T17:05:00', 0, '1', 'This computer', 'http://localhost:8080/', 'key-local', '2023-06-01T08:00:00', '2024-01-15T17:05:00'),
  (2, 'https://manictime.example.com/', 'me@example.com', 'company-secret', NULL, 1, '2', 'Company server', 'https://manictime.example.com/', 'key-company', '2023-09-10T12:00:00', NULL);

INSERT INTO [TimelineShare] ([Identifier], [Name], [Data], [DownloadId], [CreatedAt], [LastModifiedAt]) VALUES
  ('share-1', 'Applications on this computer', '{"ServerId":1,"TimelineId":3}', 'dl-1', '2023-06-01T08:00:00', NULL),
  ('share-2', 'Computer usage on the company server', '{"ServerId":2,"TimelineId":1}', 'dl-2', '2023-09-10T12:00:00', '2024-01-10T09:00:00');

INSERT INTO [TagShortcut] ([Id], [Prefix], [Settings], [Description], [Name]) VALUES
  (1, 'w', '{"Key":"w","Tags":["Work","Project A"],"Notes":"coding"}', 'Work on project A', 'Work'),
  (2, 'm', '{"Key":"m","Tags":["Meetings"],"Notes":null}', 'Meetings', 'Meetings');

INSERT INTO [TagSourceInstance] ([Id], [Data], [Name], [Path], [UpdatedAt], [DeletedAt]) VALUES
  (1, '{"ClientId":"ValueTag","ExternalId":"freshbooks-1","IsDeleted":false,"Name":"FreshBooks","Settings":"{\"FreshBooksOAuthCredentials\":{\"AccessToken\":\"fb-access\",\"RefreshToken\":\"fb-refresh\",\"ExpiresAt\":\"2024-02-01T00:00:00\"},\"ProjectModelItems\":[{\"Id\":\"12\",\"Title\":\"Website\"},{\"Id\":\"15\",\"Title\":\"Migration\"}],\"LastWorkUpdateFrom\":\"2024-01-15T00:00:00\",\"LastWorkUpdateTo\":\"2024-01-16T00:00:00\",\"EnableRounding\":true,\"NeverRoundToZero\":false,\"RoundingPrecisionInMinutes\":15,\"RoundingOption\":0,\"GroupByOption\":1}"}', 'FreshBooks', NULL, '2024-01-16T08:00:00', NULL),
  (2, '{"ClientId":"LongestRunningTimeTag","ExternalId":"server-tags-1","IsDeleted":false,"Name":"Server tags","Settings":"{\"ServerId\":1}"}', 'Server tags', NULL, '2024-01-15T17:05:00', NULL),
  (3, '{"ClientId":"ManualTags","ExternalId":"manual-1","IsDeleted":false,"Name":"My tags","Settings":"{\"Tags\":[\"Project A\",\"Internal\",\"Meetings\"]}"}', 'My tags', NULL, '2024-01-10T09:00:00', NULL),
  (4, '{"ClientId":"LongestRunningTimeTag","ExternalId":"server-tags-2","IsDeleted":false,"Name":"Company server tags","Settings":"{\"ServerId\":2}"}', 'Company server tags', NULL, '2024-01-12T09:00:00', NULL);

INSERT INTO [TagSourceInstanceCache] ([Id], [Data], [Name], [Key], [CreatedAt]) VALUES
  (1, '{"Version":"2024-01-16T08:00:00","CachedValue":[{"Time":["Website","Design"],"Value":"FreshBooks project 12"},{"Time":["Migration"],"Value":null}]}', 'FreshBooks', 'freshbooks-1', '2024-01-16T08:00:00'),
  (3, '{"Version":"3","CachedValue":[{"Time":["Project A"],"Value":null},{"Time":["Internal","Meetings"],"Value":"weekly"}]}', 'My tags', 'manual-1', '2024-01-10T09:00:00'),
  (4, '{"Version":"4","CachedValue":[{"Time":["Company","Support"],"Value":null}]}', 'Company server tags', 'server-tags-2', '2024-01-12T09:00:00');

INSERT INTO [FreshBooksDailyTimeEntryPerProject] ([Date], [ProjectId], [Data], [AccountId]) VALUES
  ('2024-01-15', '12', '{"PluginOwnedTimeEntryIds":["te-101","te-102"]}', 'acc-1'),
  ('2024-01-16', '15', '{"PluginOwnedTimeEntryIds":["te-103"]}', 'acc-1');

INSERT INTO [StatisticsGroup] ([Id], [Key], [DisplayName], [ParentKey]) VALUES
  (1, 'work', 'Work', NULL),
  (2, 'documents', 'Documents', 'work');

INSERT INTO [Statistics] ([Id], [StatisticsGroupId], [Key], [TimeLineId], [StartTime], [EndTime], [QueryStarted], [QueryEnded], [ComplexQuery], [Description]) VALUES
  (1, 1, 'top-applications', 3, 1705309200, 1705338000, '2024-01-15T17:00:00', '2024-01-15T17:00:01', NULL, 'Top applications'),
  (2, 2, 'top-documents', 2, 1705309200, 1705338000, '2024-01-15T17:00:00', '2024-01-15T17:00:02', 'text:report', 'Documents worked on'),
  (3, 1, 'work-groups', 1, 1705309200, 1705338000, '2024-01-15T17:00:00', '2024-01-15T17:00:03', NULL, 'Work groups');

INSERT INTO [StatisticsTop] ([TimeLineID], [Key], [SamplingStart], [SamplingEnd], [CoverageIndex], [MaxCount], [LastUpdated], [QueryType], [MaximumQueryResults]) VALUES
  (3, 'top-applications', '2024-01-15T00:00:00', '2024-01-16T00:00:00', 1, 3, '2024-01-15T17:00:01', 0, 10),
  (2, 'top-documents', '2024-01-15T00:00:00', '2024-01-16T00:00:00', 1, 2, '2024-01-15T17:00:02', 1, 5);

