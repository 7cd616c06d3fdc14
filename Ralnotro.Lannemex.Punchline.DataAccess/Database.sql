-- The database template: `Ralnotro.Lannemex.Punchline.Database.dll` is built from this file by
-- sqlite3 (see the root Directory.Build.targets); SqliteHelper copies it into the data folder.
-- Columns and declared types follow FieldMetadata (FieldMetadata.Data.cs), so that System.Data.SQLite
-- hands back the CLR types the entities take: int -> Int32, bigint -> Int64, decimal -> Decimal,
-- bit -> Boolean, datetime -> DateTime, nvarchar -> String.
-- X, X_Backup and X_Conflict have the same columns in the same order: rows are copied between
-- them with SELECT *. Backup and conflict rows keep the Key of their live row.

CREATE TABLE [SystemConfig] (
  [Key]         INTEGER PRIMARY KEY AUTOINCREMENT,
  [Code]        nvarchar NOT NULL UNIQUE,
  [Value]       nvarchar,
  [Description] nvarchar
);

-- Must equal Enviroment.Version.DATABASE_VERSION, or SqliteHelper replaces the database.
INSERT INTO [SystemConfig] ([Code], [Value], [Description]) VALUES ('dbVersion', '1.0', '数据库版本');

CREATE TABLE [Account] (
  [Key]                INTEGER PRIMARY KEY AUTOINCREMENT,
  [ID]                 bigint   NOT NULL DEFAULT 0,
  [LoginName]          nvarchar,
  [IsSavePassword]     bit      NOT NULL DEFAULT 0,
  [Password]           nvarchar,                             -- encrypted (FieldMetadata.EncryptionFields)
  [DisplayName]        nvarchar,
  [Balance]            decimal,
  [Budget]             decimal,
  [Resources]          nvarchar,
  [AllowDomain]        nvarchar,
  [ExcludeIP]          nvarchar,                             -- comma separated
  [CreatedDate]        datetime,
  [ModifiedDate]       datetime,
  [SyncStatus]         int      NOT NULL DEFAULT 0,
  [SyncDate]           bigint   NOT NULL DEFAULT 0,          -- DateTime.Ticks
  [SyncErrorCode]      int      NOT NULL DEFAULT 0,
  [IsAuthorized]       bit      NOT NULL DEFAULT 0,
  [ConflictStatus]     int      NOT NULL DEFAULT 0,
  [ServerCreatedDate]  datetime,
  [ServerModifiedDate] datetime,
  [QuotaRemained]      bigint   NOT NULL DEFAULT 0
);

CREATE TABLE [Account_Backup] (
  [Key]                INTEGER PRIMARY KEY,
  [ID]                 bigint   NOT NULL DEFAULT 0,
  [LoginName]          nvarchar,
  [IsSavePassword]     bit      NOT NULL DEFAULT 0,
  [Password]           nvarchar,                             -- encrypted (FieldMetadata.EncryptionFields)
  [DisplayName]        nvarchar,
  [Balance]            decimal,
  [Budget]             decimal,
  [Resources]          nvarchar,
  [AllowDomain]        nvarchar,
  [ExcludeIP]          nvarchar,                             -- comma separated
  [CreatedDate]        datetime,
  [ModifiedDate]       datetime,
  [SyncStatus]         int      NOT NULL DEFAULT 0,
  [SyncDate]           bigint   NOT NULL DEFAULT 0,          -- DateTime.Ticks
  [SyncErrorCode]      int      NOT NULL DEFAULT 0,
  [IsAuthorized]       bit      NOT NULL DEFAULT 0,
  [ConflictStatus]     int      NOT NULL DEFAULT 0,
  [ServerCreatedDate]  datetime,
  [ServerModifiedDate] datetime,
  [QuotaRemained]      bigint   NOT NULL DEFAULT 0
);

CREATE TABLE [Account_Conflict] (
  [Key]                INTEGER PRIMARY KEY,
  [ID]                 bigint   NOT NULL DEFAULT 0,
  [LoginName]          nvarchar,
  [IsSavePassword]     bit      NOT NULL DEFAULT 0,
  [Password]           nvarchar,                             -- encrypted (FieldMetadata.EncryptionFields)
  [DisplayName]        nvarchar,
  [Balance]            decimal,
  [Budget]             decimal,
  [Resources]          nvarchar,
  [AllowDomain]        nvarchar,
  [ExcludeIP]          nvarchar,                             -- comma separated
  [CreatedDate]        datetime,
  [ModifiedDate]       datetime,
  [SyncStatus]         int      NOT NULL DEFAULT 0,
  [SyncDate]           bigint   NOT NULL DEFAULT 0,          -- DateTime.Ticks
  [SyncErrorCode]      int      NOT NULL DEFAULT 0,
  [IsAuthorized]       bit      NOT NULL DEFAULT 0,
  [ConflictStatus]     int      NOT NULL DEFAULT 0,
  [ServerCreatedDate]  datetime,
  [ServerModifiedDate] datetime,
  [QuotaRemained]      bigint   NOT NULL DEFAULT 0
);

CREATE TABLE [Campaign] (
  [Key]                INTEGER PRIMARY KEY AUTOINCREMENT,
  [BelongedAccountKey] int      NOT NULL DEFAULT 0 REFERENCES [Account]([Key]) ON DELETE CASCADE,
  [ID]                 bigint   NOT NULL DEFAULT 0,
  [Name]               nvarchar,
  [Budget]             decimal,
  [Region]             nvarchar,                             -- JSON array of region ids
  [Schedule]           nvarchar,                             -- JSON [{"week":..,"hour":[..]}]
  [StartDate]          datetime,
  [EndDate]            datetime,
  [Status]             int      NOT NULL DEFAULT 0,
  [CreatedDate]        datetime,
  [ModifiedDate]       datetime,
  [SyncStatus]         int      NOT NULL DEFAULT 0,
  [SyncDate]           bigint   NOT NULL DEFAULT 0,          -- DateTime.Ticks
  [SyncErrorCode]      int      NOT NULL DEFAULT 0,
  [ConflictStatus]     int      NOT NULL DEFAULT 0,
  [ServerCreatedDate]  datetime,
  [ServerModifiedDate] datetime
);

CREATE TABLE [Campaign_Backup] (
  [Key]                INTEGER PRIMARY KEY,
  [BelongedAccountKey] int      NOT NULL DEFAULT 0,
  [ID]                 bigint   NOT NULL DEFAULT 0,
  [Name]               nvarchar,
  [Budget]             decimal,
  [Region]             nvarchar,                             -- JSON array of region ids
  [Schedule]           nvarchar,                             -- JSON [{"week":..,"hour":[..]}]
  [StartDate]          datetime,
  [EndDate]            datetime,
  [Status]             int      NOT NULL DEFAULT 0,
  [CreatedDate]        datetime,
  [ModifiedDate]       datetime,
  [SyncStatus]         int      NOT NULL DEFAULT 0,
  [SyncDate]           bigint   NOT NULL DEFAULT 0,          -- DateTime.Ticks
  [SyncErrorCode]      int      NOT NULL DEFAULT 0,
  [ConflictStatus]     int      NOT NULL DEFAULT 0,
  [ServerCreatedDate]  datetime,
  [ServerModifiedDate] datetime
);

CREATE TABLE [Campaign_Conflict] (
  [Key]                INTEGER PRIMARY KEY,
  [BelongedAccountKey] int      NOT NULL DEFAULT 0,
  [ID]                 bigint   NOT NULL DEFAULT 0,
  [Name]               nvarchar,
  [Budget]             decimal,
  [Region]             nvarchar,                             -- JSON array of region ids
  [Schedule]           nvarchar,                             -- JSON [{"week":..,"hour":[..]}]
  [StartDate]          datetime,
  [EndDate]            datetime,
  [Status]             int      NOT NULL DEFAULT 0,
  [CreatedDate]        datetime,
  [ModifiedDate]       datetime,
  [SyncStatus]         int      NOT NULL DEFAULT 0,
  [SyncDate]           bigint   NOT NULL DEFAULT 0,          -- DateTime.Ticks
  [SyncErrorCode]      int      NOT NULL DEFAULT 0,
  [ConflictStatus]     int      NOT NULL DEFAULT 0,
  [ServerCreatedDate]  datetime,
  [ServerModifiedDate] datetime
);

CREATE TABLE [AdGroup] (
  [Key]                   INTEGER PRIMARY KEY AUTOINCREMENT,
  [BelongedAccountKey]    int      NOT NULL DEFAULT 0,
  [BelongedCampaignKey]   int      NOT NULL DEFAULT 0 REFERENCES [Campaign]([Key]) ON DELETE CASCADE,
  [BelongedCampaignID]    bigint   NOT NULL DEFAULT 0,
  [ID]                    bigint   NOT NULL DEFAULT 0,
  [Name]                  nvarchar,
  [NegativeKeywords]      nvarchar,                          -- comma separated
  [ExactNegativeKeywords] nvarchar,                          -- comma separated
  [Price]                 decimal,
  [Status]                int      NOT NULL DEFAULT 0,
  [CreatedDate]           datetime,
  [ModifiedDate]          datetime,
  [SyncStatus]            int      NOT NULL DEFAULT 0,
  [SyncDate]              bigint   NOT NULL DEFAULT 0,       -- DateTime.Ticks
  [SyncErrorCode]         int      NOT NULL DEFAULT 0,
  [ConflictStatus]        int      NOT NULL DEFAULT 0,
  [ServerCreatedDate]     datetime,
  [ServerModifiedDate]    datetime
);

CREATE TABLE [AdGroup_Backup] (
  [Key]                   INTEGER PRIMARY KEY,
  [BelongedAccountKey]    int      NOT NULL DEFAULT 0,
  [BelongedCampaignKey]   int      NOT NULL DEFAULT 0,
  [BelongedCampaignID]    bigint   NOT NULL DEFAULT 0,
  [ID]                    bigint   NOT NULL DEFAULT 0,
  [Name]                  nvarchar,
  [NegativeKeywords]      nvarchar,                          -- comma separated
  [ExactNegativeKeywords] nvarchar,                          -- comma separated
  [Price]                 decimal,
  [Status]                int      NOT NULL DEFAULT 0,
  [CreatedDate]           datetime,
  [ModifiedDate]          datetime,
  [SyncStatus]            int      NOT NULL DEFAULT 0,
  [SyncDate]              bigint   NOT NULL DEFAULT 0,       -- DateTime.Ticks
  [SyncErrorCode]         int      NOT NULL DEFAULT 0,
  [ConflictStatus]        int      NOT NULL DEFAULT 0,
  [ServerCreatedDate]     datetime,
  [ServerModifiedDate]    datetime
);

CREATE TABLE [AdGroup_Conflict] (
  [Key]                   INTEGER PRIMARY KEY,
  [BelongedAccountKey]    int      NOT NULL DEFAULT 0,
  [BelongedCampaignKey]   int      NOT NULL DEFAULT 0,
  [BelongedCampaignID]    bigint   NOT NULL DEFAULT 0,
  [ID]                    bigint   NOT NULL DEFAULT 0,
  [Name]                  nvarchar,
  [NegativeKeywords]      nvarchar,                          -- comma separated
  [ExactNegativeKeywords] nvarchar,                          -- comma separated
  [Price]                 decimal,
  [Status]                int      NOT NULL DEFAULT 0,
  [CreatedDate]           datetime,
  [ModifiedDate]          datetime,
  [SyncStatus]            int      NOT NULL DEFAULT 0,
  [SyncDate]              bigint   NOT NULL DEFAULT 0,       -- DateTime.Ticks
  [SyncErrorCode]         int      NOT NULL DEFAULT 0,
  [ConflictStatus]        int      NOT NULL DEFAULT 0,
  [ServerCreatedDate]     datetime,
  [ServerModifiedDate]    datetime
);

CREATE TABLE [Keyword] (
  [Key]                 INTEGER PRIMARY KEY AUTOINCREMENT,
  [BelongedAccountKey]  int      NOT NULL DEFAULT 0,
  [BelongedCampaignKey] int      NOT NULL DEFAULT 0,
  [BelongedCampaignID]  bigint   NOT NULL DEFAULT 0,
  [BelongedAdGroupKey]  int      NOT NULL DEFAULT 0 REFERENCES [AdGroup]([Key]) ON DELETE CASCADE,
  [BelongedAdGroupID]   bigint   NOT NULL DEFAULT 0,
  [ID]                  bigint   NOT NULL DEFAULT 0,
  [Name]                nvarchar,
  [MatchType]           int      NOT NULL DEFAULT 0,
  [Price]               decimal,
  [DestinationUrl]      nvarchar,
  [Status]              int      NOT NULL DEFAULT 0,
  [CreatedDate]         datetime,
  [ModifiedDate]        datetime,
  [SyncStatus]          int      NOT NULL DEFAULT 0,
  [SyncDate]            bigint   NOT NULL DEFAULT 0,         -- DateTime.Ticks
  [SyncErrorCode]       int      NOT NULL DEFAULT 0,
  [ConflictStatus]      int      NOT NULL DEFAULT 0,
  [ServerCreatedDate]   datetime,
  [ServerModifiedDate]  datetime
);

CREATE TABLE [Keyword_Backup] (
  [Key]                 INTEGER PRIMARY KEY,
  [BelongedAccountKey]  int      NOT NULL DEFAULT 0,
  [BelongedCampaignKey] int      NOT NULL DEFAULT 0,
  [BelongedCampaignID]  bigint   NOT NULL DEFAULT 0,
  [BelongedAdGroupKey]  int      NOT NULL DEFAULT 0,
  [BelongedAdGroupID]   bigint   NOT NULL DEFAULT 0,
  [ID]                  bigint   NOT NULL DEFAULT 0,
  [Name]                nvarchar,
  [MatchType]           int      NOT NULL DEFAULT 0,
  [Price]               decimal,
  [DestinationUrl]      nvarchar,
  [Status]              int      NOT NULL DEFAULT 0,
  [CreatedDate]         datetime,
  [ModifiedDate]        datetime,
  [SyncStatus]          int      NOT NULL DEFAULT 0,
  [SyncDate]            bigint   NOT NULL DEFAULT 0,         -- DateTime.Ticks
  [SyncErrorCode]       int      NOT NULL DEFAULT 0,
  [ConflictStatus]      int      NOT NULL DEFAULT 0,
  [ServerCreatedDate]   datetime,
  [ServerModifiedDate]  datetime
);

CREATE TABLE [Keyword_Conflict] (
  [Key]                 INTEGER PRIMARY KEY,
  [BelongedAccountKey]  int      NOT NULL DEFAULT 0,
  [BelongedCampaignKey] int      NOT NULL DEFAULT 0,
  [BelongedCampaignID]  bigint   NOT NULL DEFAULT 0,
  [BelongedAdGroupKey]  int      NOT NULL DEFAULT 0,
  [BelongedAdGroupID]   bigint   NOT NULL DEFAULT 0,
  [ID]                  bigint   NOT NULL DEFAULT 0,
  [Name]                nvarchar,
  [MatchType]           int      NOT NULL DEFAULT 0,
  [Price]               decimal,
  [DestinationUrl]      nvarchar,
  [Status]              int      NOT NULL DEFAULT 0,
  [CreatedDate]         datetime,
  [ModifiedDate]        datetime,
  [SyncStatus]          int      NOT NULL DEFAULT 0,
  [SyncDate]            bigint   NOT NULL DEFAULT 0,         -- DateTime.Ticks
  [SyncErrorCode]       int      NOT NULL DEFAULT 0,
  [ConflictStatus]      int      NOT NULL DEFAULT 0,
  [ServerCreatedDate]   datetime,
  [ServerModifiedDate]  datetime
);

CREATE TABLE [Ad] (
  [Key]                 INTEGER PRIMARY KEY AUTOINCREMENT,
  [BelongedAccountKey]  int      NOT NULL DEFAULT 0,
  [BelongedCampaignKey] int      NOT NULL DEFAULT 0,
  [BelongedCampaignID]  bigint   NOT NULL DEFAULT 0,
  [BelongedAdGroupKey]  int      NOT NULL DEFAULT 0 REFERENCES [AdGroup]([Key]) ON DELETE CASCADE,
  [BelongedAdGroupID]   bigint   NOT NULL DEFAULT 0,
  [ID]                  bigint   NOT NULL DEFAULT 0,
  [Title]               nvarchar,
  [Description1]        nvarchar,
  [Description2]        nvarchar,
  [DestinationUrl]      nvarchar,
  [DisplayUrl]          nvarchar,
  [Status]              int      NOT NULL DEFAULT 0,
  [CreatedDate]         datetime,
  [ModifiedDate]        datetime,
  [SyncStatus]          int      NOT NULL DEFAULT 0,
  [SyncDate]            bigint   NOT NULL DEFAULT 0,         -- DateTime.Ticks
  [SyncErrorCode]       int      NOT NULL DEFAULT 0,
  [ConflictStatus]      int      NOT NULL DEFAULT 0,
  [ServerCreatedDate]   datetime,
  [ServerModifiedDate]  datetime
);

CREATE TABLE [Ad_Backup] (
  [Key]                 INTEGER PRIMARY KEY,
  [BelongedAccountKey]  int      NOT NULL DEFAULT 0,
  [BelongedCampaignKey] int      NOT NULL DEFAULT 0,
  [BelongedCampaignID]  bigint   NOT NULL DEFAULT 0,
  [BelongedAdGroupKey]  int      NOT NULL DEFAULT 0,
  [BelongedAdGroupID]   bigint   NOT NULL DEFAULT 0,
  [ID]                  bigint   NOT NULL DEFAULT 0,
  [Title]               nvarchar,
  [Description1]        nvarchar,
  [Description2]        nvarchar,
  [DestinationUrl]      nvarchar,
  [DisplayUrl]          nvarchar,
  [Status]              int      NOT NULL DEFAULT 0,
  [CreatedDate]         datetime,
  [ModifiedDate]        datetime,
  [SyncStatus]          int      NOT NULL DEFAULT 0,
  [SyncDate]            bigint   NOT NULL DEFAULT 0,         -- DateTime.Ticks
  [SyncErrorCode]       int      NOT NULL DEFAULT 0,
  [ConflictStatus]      int      NOT NULL DEFAULT 0,
  [ServerCreatedDate]   datetime,
  [ServerModifiedDate]  datetime
);

CREATE TABLE [Ad_Conflict] (
  [Key]                 INTEGER PRIMARY KEY,
  [BelongedAccountKey]  int      NOT NULL DEFAULT 0,
  [BelongedCampaignKey] int      NOT NULL DEFAULT 0,
  [BelongedCampaignID]  bigint   NOT NULL DEFAULT 0,
  [BelongedAdGroupKey]  int      NOT NULL DEFAULT 0,
  [BelongedAdGroupID]   bigint   NOT NULL DEFAULT 0,
  [ID]                  bigint   NOT NULL DEFAULT 0,
  [Title]               nvarchar,
  [Description1]        nvarchar,
  [Description2]        nvarchar,
  [DestinationUrl]      nvarchar,
  [DisplayUrl]          nvarchar,
  [Status]              int      NOT NULL DEFAULT 0,
  [CreatedDate]         datetime,
  [ModifiedDate]        datetime,
  [SyncStatus]          int      NOT NULL DEFAULT 0,
  [SyncDate]            bigint   NOT NULL DEFAULT 0,         -- DateTime.Ticks
  [SyncErrorCode]       int      NOT NULL DEFAULT 0,
  [ConflictStatus]      int      NOT NULL DEFAULT 0,
  [ServerCreatedDate]   datetime,
  [ServerModifiedDate]  datetime
);

CREATE TABLE [FilterTempalte] (
  [Key]                INTEGER PRIMARY KEY AUTOINCREMENT,
  [BelongedAccountKey] int      NOT NULL DEFAULT 0,
  [Name]               nvarchar,
  [Category]           int      NOT NULL DEFAULT 0,          -- EntityType
  [Filters]            nvarchar,                             -- DataContract XML of List<IFilter>
  [Description]        nvarchar,
  [CreatedDate]        datetime NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE [CalendarDateTime] (
  [DateTimeKey]     INTEGER PRIMARY KEY,
  [DatePart]        datetime,
  [Hour]            int      NOT NULL DEFAULT 0,
  [PreciseDateTime] datetime,
  [DayOfWeek]       int      NOT NULL DEFAULT 0,
  [TenDayOfMonth]   int      NOT NULL DEFAULT 0,
  [WeekNumber]      int      NOT NULL DEFAULT 0,
  [MonthNumber]     int      NOT NULL DEFAULT 0,
  [Month]           int      NOT NULL DEFAULT 0,
  [IsWeekend]       bit      NOT NULL DEFAULT 0,
  [IsHoliday]       bit      NOT NULL DEFAULT 0
);

-- The views that queries and exports read (FieldInfo.QueryPerspective = "VM_" + table): every
-- column of the live table, the parent columns of FieldMetadata.ParentFieldNames and the statistic
-- columns of the *FullQueryStatistics lists. Status 0 is enabled, 1 is paused.
CREATE VIEW [VM_Account] AS
SELECT a.*,
  (SELECT COUNT(*) FROM [Campaign] c WHERE c.BelongedAccountKey = a.[Key]) AS CampaignCount,
  (SELECT COUNT(*) FROM [AdGroup] g WHERE g.BelongedAccountKey = a.[Key]) AS AdGroupCount,
  (SELECT COUNT(*) FROM [Keyword] k WHERE k.BelongedAccountKey = a.[Key]) AS KeywordCount,
  (SELECT COUNT(*) FROM [Ad] d WHERE d.BelongedAccountKey = a.[Key]) AS AdCount,
  (SELECT COUNT(*) FROM [Campaign] c WHERE c.BelongedAccountKey = a.[Key] AND c.Status = 0) AS EnabledCampaignCount,
  (SELECT COUNT(*) FROM [AdGroup] g WHERE g.BelongedAccountKey = a.[Key] AND g.Status = 0) AS EnabledAdGroupCount,
  (SELECT COUNT(*) FROM [Keyword] k WHERE k.BelongedAccountKey = a.[Key] AND k.Status = 0) AS EnabledKeywordCount,
  (SELECT COUNT(*) FROM [Ad] d WHERE d.BelongedAccountKey = a.[Key] AND d.Status = 0) AS EnabledAdCount,
  (SELECT COUNT(*) FROM [Campaign] c WHERE c.BelongedAccountKey = a.[Key] AND c.Status = 1) AS DisabledCampaignCount,
  (SELECT COUNT(*) FROM [AdGroup] g WHERE g.BelongedAccountKey = a.[Key] AND g.Status = 1) AS DisabledAdGroupCount,
  (SELECT COUNT(*) FROM [Keyword] k WHERE k.BelongedAccountKey = a.[Key] AND k.Status = 1) AS DisabledKeywordCount,
  (SELECT COUNT(*) FROM [Ad] d WHERE d.BelongedAccountKey = a.[Key] AND d.Status = 1) AS DisabledAdCount
FROM [Account] a;

CREATE VIEW [VM_Campaign] AS
SELECT c.*, a.DisplayName AS ParentAccountName,
  (SELECT COUNT(*) FROM [AdGroup] g WHERE g.BelongedCampaignKey = c.[Key]) AS AdGroupCount,
  (SELECT COUNT(*) FROM [Keyword] k WHERE k.BelongedCampaignKey = c.[Key]) AS KeywordCount,
  (SELECT COUNT(*) FROM [Ad] d WHERE d.BelongedCampaignKey = c.[Key]) AS AdCount,
  (SELECT COUNT(*) FROM [AdGroup] g WHERE g.BelongedCampaignKey = c.[Key] AND g.Status = 0) AS EnabledAdGroupCount,
  (SELECT COUNT(*) FROM [Keyword] k WHERE k.BelongedCampaignKey = c.[Key] AND k.Status = 0) AS EnabledKeywordCount,
  (SELECT COUNT(*) FROM [Ad] d WHERE d.BelongedCampaignKey = c.[Key] AND d.Status = 0) AS EnabledAdCount,
  (SELECT COUNT(*) FROM [AdGroup] g WHERE g.BelongedCampaignKey = c.[Key] AND g.Status = 1) AS DisabledAdGroupCount,
  (SELECT COUNT(*) FROM [Keyword] k WHERE k.BelongedCampaignKey = c.[Key] AND k.Status = 1) AS DisabledKeywordCount,
  (SELECT COUNT(*) FROM [Ad] d WHERE d.BelongedCampaignKey = c.[Key] AND d.Status = 1) AS DisabledAdCount
FROM [Campaign] c
LEFT JOIN [Account] a ON a.[Key] = c.BelongedAccountKey;

CREATE VIEW [VM_AdGroup] AS
SELECT g.*, a.DisplayName AS ParentAccountName, c.Name AS ParentCampaignName,
  c.SyncStatus AS ParentCampaignSyncStatus, c.ConflictStatus AS ParentCampaignConflictStatus,
  (SELECT COUNT(*) FROM [Keyword] k WHERE k.BelongedAdGroupKey = g.[Key]) AS KeywordCount,
  (SELECT COUNT(*) FROM [Ad] d WHERE d.BelongedAdGroupKey = g.[Key]) AS AdCount,
  (SELECT COUNT(*) FROM [Keyword] k WHERE k.BelongedAdGroupKey = g.[Key] AND k.Status = 0) AS EnabledKeywordCount,
  (SELECT COUNT(*) FROM [Ad] d WHERE d.BelongedAdGroupKey = g.[Key] AND d.Status = 0) AS EnabledAdCount,
  (SELECT COUNT(*) FROM [Keyword] k WHERE k.BelongedAdGroupKey = g.[Key] AND k.Status = 1) AS DisabledKeywordCount,
  (SELECT COUNT(*) FROM [Ad] d WHERE d.BelongedAdGroupKey = g.[Key] AND d.Status = 1) AS DisabledAdCount
FROM [AdGroup] g
LEFT JOIN [Campaign] c ON c.[Key] = g.BelongedCampaignKey
LEFT JOIN [Account] a ON a.[Key] = g.BelongedAccountKey;

CREATE VIEW [VM_Keyword] AS
SELECT k.*, a.DisplayName AS ParentAccountName, c.Name AS ParentCampaignName, g.Name AS ParentAdGroupName,
  c.SyncStatus AS ParentCampaignSyncStatus, c.ConflictStatus AS ParentCampaignConflictStatus,
  g.SyncStatus AS ParentAdGroupSyncStatus, g.ConflictStatus AS ParentAdGroupConflictStatus,
  g.Price AS ParentAdGroupPrice
FROM [Keyword] k
LEFT JOIN [AdGroup] g ON g.[Key] = k.BelongedAdGroupKey
LEFT JOIN [Campaign] c ON c.[Key] = k.BelongedCampaignKey
LEFT JOIN [Account] a ON a.[Key] = k.BelongedAccountKey;

CREATE VIEW [VM_Ad] AS
SELECT d.*, a.DisplayName AS ParentAccountName, c.Name AS ParentCampaignName, g.Name AS ParentAdGroupName,
  c.SyncStatus AS ParentCampaignSyncStatus, c.ConflictStatus AS ParentCampaignConflictStatus,
  g.SyncStatus AS ParentAdGroupSyncStatus, g.ConflictStatus AS ParentAdGroupConflictStatus
FROM [Ad] d
LEFT JOIN [AdGroup] g ON g.[Key] = d.BelongedAdGroupKey
LEFT JOIN [Campaign] c ON c.[Key] = d.BelongedCampaignKey
LEFT JOIN [Account] a ON a.[Key] = d.BelongedAccountKey;
