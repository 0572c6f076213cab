/*
 * Reads a SQL Server Compact source database for migration. It turns rows of its timeline, folder,
 * group, activity, statistics, timesheet and tag tables, plus JSON-valued settings rows, into
 * source DTOs. Every method opens its own connection through GetConnection and checks the
 * cancellation token right after, so a cancel requested while connecting stops the call before any
 * query runs. Row-returning methods are iterators that pass each data reader row to
 * SourceDatabaseDtoMapper and yield the result, while single-value methods read one scalar and
 * deserialize it with Json.NET. No connection is shared between calls; the only state is the
 * connection string fixed at construction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Data.SqlTypes;
using System.Threading;
using Oblatix.ManicTime.Shared.Database;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.ActiveTag;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.AutoTagTimeline.Dto;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.PinnedTags;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.RecentSearch;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Statistics;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.TagShortcuts;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Timesheets;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Server;
using Newtonsoft.Json;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source;

public partial class SourceDatabaseReader
{
    /// <summary>
    /// Built once in the constructor and reused for every connection that is opened.
    /// </summary>
    private readonly string connectionString;
    public SourceDatabaseReader(string databasePath, string databasePassword)
    {
        // The password part is added only when the password has text. A null, empty or whitespace
        // password gives a connection string with just the data source and Persist Security
        // Info=False, so an unprotected file opens without a password.
        connectionString =
            $"Data Source={databasePath};Persist Security Info=False;"
            + (string.IsNullOrWhiteSpace(databasePassword)
                ? string.Empty
                : $";Password={databasePassword}");
    }

    /// <summary>
    /// Returns the default value when the settings row holds no JSON, so callers must handle an
    /// absent settings document.
    /// </summary>
    public SourceDatabaseSettings GetDatabaseSettings(CancellationToken cancellationToken)
    {
        const string command = "SELECT [Value] FROM [Setting] WHERE [Name] = \'Manictime.Core.Settings, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null\'";
        
        using var connection = GetConnection(cancellationToken);
        // Checked after connecting so that a cancel arriving while the connection opens stops the
        // call before the query runs.
        cancellationToken.ThrowIfCancellationRequested();
        
        var databaseSettingsjson = connection.ExecuteScalar<string>(command);
        // A null scalar maps to default instead of reaching the deserializer.
        return databaseSettingsjson is not null
            ? JsonConvert.DeserializeObject<SourceDatabaseSettings>(databaseSettingsjson)
            : default;
    }

    /// <summary>
    /// Lazily evaluated: the connection is not opened until enumeration starts. It stays open until
    /// the enumeration finishes or the enumerator is disposed, so a failed open surfaces on the
    /// first MoveNext, not at the call.
    /// </summary>
    public IEnumerable<SourceTimeline> GetTimelines(CancellationToken cancellationToken)
    {
        const string command = @"
SELECT
	  [Id], [TypeName], [DisplayName]
	, [DisplayOrder], [GenericTypeName], [SourceTypeName]
	, [SourceAddress], [UpdateInterval], [TextData]
FROM TimeLine
ORDER BY Id ASC";

        using var connection = GetConnection(cancellationToken);
        cancellationToken.ThrowIfCancellationRequested();

        var reader = connection.ExecuteReader(command);
        // Rows arrive in ascending Id order because of the ORDER BY.
        while (reader.Read())
        {
            yield return SourceDatabaseDtoMapper.GetSourceTimeline(reader);
        }
    }
    
    /// <summary>
    /// Returns every folder of one timeline, ordered by date-time id and then by id, so folders
    /// sharing a DateTimeId keep a stable order.
    /// </summary>
    public IEnumerable<SourceFolder> GetFolders(int timelineId, CancellationToken cancellationToken)
    {
        const string command = @"
SELECT 
    [Id]
    ,[KEY]
    ,[OriginalKEY]
    ,[FolderType]
    ,[FolderColor]
    ,[FolderColorAutomatic]
    ,[DateTimeId]
    ,[TimeLineId]
    ,[GroupId]
    ,[GroupIsManual]
    ,[GroupName]
    ,[GroupKEY]
    ,[Brand]
    ,[Model]
    ,[Language]
    ,[MigrationId]
    ,[ImportedActivityFolder]
    ,[ImportedActivityGroupId]
    ,[ImportedActivityGroupName]
    ,[SensorId]
    ,[SensorName]
FROM [Folder]
WHERE [TimelineId] = @TimelineId
ORDER BY [TimelineId] ASC, [DateTimeId] ASC, [Id] ASC";

        using var connection = GetConnection(cancellationToken);
        cancellationToken.ThrowIfCancellationRequested();

        // The timeline id is passed as a named parameter rather than spliced into the SQL text.
        var reader = connection.ExecuteReader(command, new KeyValuePair<string, object>("@TimelineId", timelineId));
        while (reader.Read())
        {
            yield return SourceDatabaseDtoMapper.GetSourceFolder(reader);
        }
    }
    
    /// <summary>
    /// Looks folders up one id at a time, so results follow the order of folderIds; the query's
    /// ORDER BY only sorts within a single lookup. An empty array yields nothing and opens no
    /// connection, a repeated id yields the same folder again, and an unknown id is skipped
    /// silently.
    /// </summary>
    public IEnumerable<SourceFolder> GetFolders(int[] folderIds, CancellationToken cancellationToken)
    {
        const string command = @"
SELECT 
     [Id]
    ,[KEY]
    ,[OriginalKEY]
    ,[FolderType]
    ,[FolderColor]
    ,[FolderColorAutomatic]
    ,[DateTimeId]
    ,[TimeLineId]
    ,[GroupId]
    ,[GroupIsManual]
    ,[GroupName]
    ,[GroupKEY]
    ,[Brand]
    ,[Model]
    ,[Language]
    ,[MigrationId]
    ,[ImportedActivityFolder]
    ,[ImportedActivityGroupId]
    ,[ImportedActivityGroupName]
    ,[SensorId]
    ,[SensorName]
FROM [Folder]
WHERE [Id] = @Id
ORDER BY [TimelineId] ASC, [DateTimeId] ASC, [Id] ASC";

        foreach (var folderId in folderIds)
        {
            // A fresh connection is opened for each id and disposed at the end of that loop pass,
            // so a cancel between ids stops the sequence before the next query.
            using var connection = GetConnection(cancellationToken);
            cancellationToken.ThrowIfCancellationRequested();

            var reader = connection.ExecuteReader(command, new KeyValuePair<string, object>("@Id", folderId));
            while (reader.Read())
            {
                yield return SourceDatabaseDtoMapper.GetSourceFolder(reader);
            }
        }
    }
    
    /// <summary>
    /// Same per-element lookup as the id overload, but matching on KEY. One key can yield several
    /// folders if several rows share it, for example two timelines each holding a folder with that
    /// key.
    /// </summary>
    public IEnumerable<SourceFolder> GetFolders(string[] folderKeys, CancellationToken cancellationToken)
    {
        const string command = @"
SELECT 
	 [Id]
    ,[KEY]
    ,[OriginalKEY]
    ,[FolderType]
    ,[FolderColor]
    ,[FolderColorAutomatic]
    ,[DateTimeId]
    ,[TimeLineId]
    ,[GroupId]
    ,[GroupIsManual]
    ,[GroupName]
    ,[GroupKEY]
    ,[Brand]
    ,[Model]
    ,[Language]
    ,[MigrationId]
    ,[ImportedActivityFolder]
    ,[ImportedActivityGroupId]
    ,[ImportedActivityGroupName]
    ,[SensorId]
    ,[SensorName]
FROM [Folder]
WHERE [KEY] = @Key
ORDER BY [TimelineId] ASC, [DateTimeId] ASC, [Id] ASC";
        
        foreach (var folderKey in folderKeys)
        {
            using var connection = GetConnection(cancellationToken);
            cancellationToken.ThrowIfCancellationRequested();

            var reader = connection.ExecuteReader(command, new KeyValuePair<string, object>("@Key", folderKey));
            while (reader.Read())
            {
                yield return SourceDatabaseDtoMapper.GetSourceFolder(reader);
            }
        }
    }
    
    /// <summary>
    /// Fetches groups by id, one query per id. Output order is the order of groupIds, duplicates
    /// repeat, and missing ids produce nothing.
    /// </summary>
    public IEnumerable<SourceGroup> GetGroups(int[] groupIds, CancellationToken cancellationToken)
    {
        const string command = @"
SELECT 
	 [Id]
      ,[Name]
      ,[Key]
      ,[Icon]
      ,[Color]
      ,[DisplayName]
      ,[Version]
      ,[IsExpanded]
      ,[Visualization]
      ,[ColorAutomatic]
      ,[ParentGroupId]
      ,[ParentKey]
      ,[MetaType]
FROM [Group]
WHERE [Id] = @Id
ORDER BY [Id] ASC";
        
        foreach (var groupId in groupIds)
        {
            using var connection = GetConnection(cancellationToken);
            cancellationToken.ThrowIfCancellationRequested();

            var reader = connection.ExecuteReader(command, new KeyValuePair<string, object>("@Id", groupId));
            while (reader.Read())
            {
                yield return SourceDatabaseDtoMapper.GetSourceGroup(reader);
            }
        }
    }
   
    /// <summary>
    /// Key-based variant of the group lookup; a key matched by several Group rows yields all of
    /// them in ascending Id order.
    /// </summary>
    public IEnumerable<SourceGroup> GetGroups(string[] groupKeys, CancellationToken cancellationToken)
    {
        const string command = @"
SELECT 
	 [Id]
      ,[Name]
      ,[Key]
      ,[Icon]
      ,[Color]
      ,[DisplayName]
      ,[Version]
      ,[IsExpanded]
      ,[Visualization]
      ,[ColorAutomatic]
      ,[ParentGroupId]
      ,[ParentKey]
      ,[MetaType]
FROM [Group]
WHERE [Key] = @Key
ORDER BY [Id] ASC";

        foreach (var groupKey in groupKeys)
        {
            using var connection = GetConnection(cancellationToken);
            cancellationToken.ThrowIfCancellationRequested();

            var reader = connection.ExecuteReader(command, new KeyValuePair<string, object>("@Key", groupKey));
            while (reader.Read())
            {
                yield return SourceDatabaseDtoMapper.GetSourceGroup(reader);
            }
        }
    }
    
    /// <summary>
    /// Each id returns the rows whose Id matches; with no ORDER BY, several matches for one id come
    /// back in whatever order the engine returns them.
    /// </summary>
    public IEnumerable<SourceGroupList> GetGroupLists(int[] groupListIds, CancellationToken cancellationToken)
    {
        const string command =
            "SELECT [Id], [GroupId], [ListGroupDocument] FROM [GroupList] WHERE [Id] = @Id";
        
        foreach (var groupListId in groupListIds)
        {
            using var connection = GetConnection(cancellationToken);
            cancellationToken.ThrowIfCancellationRequested();
            
            var reader = connection.ExecuteReader(command, new KeyValuePair<string, object>("@Id", groupListId));
            while (reader.Read())
            {
                yield return SourceDatabaseDtoMapper.GetSourceGroupList(reader);
            }
        }
    }

    public int CountActivities(int timelineId, CancellationToken cancellationToken)
    {
        const string command = "SELECT COUNT(Id) FROM [Activity] WHERE [TimeLineId] = @TimelineId";
        
        using var connection = GetConnection(cancellationToken);
        cancellationToken.ThrowIfCancellationRequested();

        // COUNT always produces one row, so a timeline with no activities, or an unknown timeline
        // id, gives 0.
        return connection.ExecuteScalar<int>(command, new KeyValuePair<string, object>("@TimelineId", timelineId));
    }
    
    /// <summary>
    /// Streams a timeline's activities ordered by StartIndex, with Id breaking ties between
    /// activities that start at the same index, so the sequence is the same on every run.
    /// </summary>
    public IEnumerable<SourceActivity> GetActivities(int timelineId, CancellationToken cancellationToken)
    {
        const string command = @"
SELECT 
    [Id]
    ,[KEY]
    ,[DateTimeId]
    ,[StartIndex]
    ,[EndIndex]
    ,[TimeLineId]
    ,[EndsWithBreak]
    ,[GroupId]
    ,[GroupIsManual]
    ,[GroupName]
    ,[GroupKEY]
    ,[FolderKEY]
    ,[OriginalFolderKEY]
    ,[Text]
    ,[OriginalGroupId]
    ,[OriginalStartIndex]
    ,[OriginalText]
    ,[FolderNumber]
FROM [Activity]
WHERE [TimeLineId] = @TimelineId ORDER BY [StartIndex], [Id]";

        using var connection = GetConnection(cancellationToken);
        cancellationToken.ThrowIfCancellationRequested();

        var reader = connection.ExecuteReader(command, new KeyValuePair<string, object>("@TimelineId", timelineId));
        while (reader.Read())
        {
            yield return SourceDatabaseDtoMapper.GetSourceActivity(reader);
        }
    }
    
    /// <summary>
    /// Runs no query: it succeeds only if GetConnection opens the database with the configured
    /// password and no cancel is pending. Any failure from opening propagates to the caller.
    /// </summary>
    public void AssertPassword(CancellationToken cancellationToken)
    {
        using var connection = GetConnection(cancellationToken);
        cancellationToken.ThrowIfCancellationRequested();
    }
    
    /// <summary>
    /// Yields distinct pairs of group id and timeline id, ordered by timeline.
    /// </summary>
    public IEnumerable<SourceDbGroupStatistics> GetGroupStatistics(CancellationToken cancellationToken)
    {
        // Activity is joined to Folder on timeline only, so every timeline that has activities is
        // paired with each group its folders reference; DISTINCT collapses the many repeats this
        // join produces. The LEFT JOINs keep folders with no matching group, giving a null group
        // id, and a timeline with activities but no folders gives a row with both values null.
        // WHERE 1=1 filters nothing.
        const string command = @"
SELECT DISTINCT g.[Id] AS GroupId, f.TimeLineId AS TimeLineId
FROM [Activity] a
LEFT JOIN [Folder] f ON a.[TimeLineId] = f.[TimeLineId]
LEFT JOIN [Group] g ON f.[GroupId] = g.[Id]
WHERE 1=1
ORDER BY TimeLineId ASC";

        using var connection = GetConnection(cancellationToken);
        cancellationToken.ThrowIfCancellationRequested();

        var reader = connection.ExecuteReader(command);
        while (reader.Read())
        {
            yield return SourceDatabaseDtoMapper.GetSourceDbGroupStatistics(reader);
        }
    }
    
    /// <summary>
    /// Reads every StatisticsTop row; with no ORDER BY, the row order is not guaranteed.
    /// </summary>
    public IEnumerable<SourceDbTopStatistics> GetTopStatistics(CancellationToken cancellationToken)
    {
        const string command = @"
SELECT
       [TimeLineID]
      ,[Key]
      ,[SamplingStart]
      ,[SamplingEnd]
      ,[MaxCountData]
      ,[CoverageIndex]
      ,[MaxCount]
      ,[LastUpdated]
      ,[LastUpdatedEnd]
      ,[QueryType]
      ,[MaximumQueryResults]
      ,[FolderStatistics]
      ,[ActivityStatistics]
FROM [StatisticsTop]";

        using var connection = GetConnection(cancellationToken);
        cancellationToken.ThrowIfCancellationRequested();

        var reader = connection.ExecuteReader(command);
        while (reader.Read())
        {
            yield return SourceDatabaseDtoMapper.GetSourceStatisticsTop(reader);
        }
    }

    public IEnumerable<SourceDbGroupStatisticsGroup> GetGroupStatisticsGroup(CancellationToken cancellationToken)
    {
        // Excludes the row with Id 0, unlike GetStatisticsGroups, which returns every
        // StatisticsGroup row including it.
        const string command = @"
SELECT 
	 [Id]
        ,[Key]
        ,[DisplayName]
        ,[ParentKey]
    FROM [StatisticsGroup]
        WHERE [Id] <> 0 
    ORDER BY [Id] ASC";

        using var connection = GetConnection(cancellationToken);
        cancellationToken.ThrowIfCancellationRequested();

        var reader = connection.ExecuteReader(command);
        while (reader.Read())
        {
            yield return SourceDatabaseDtoMapper.GetSourceDbGroupStatisticsGroup(reader);
        }
    }
    
    public IEnumerable<SourceDbStatistics> GetStatistics(CancellationToken cancellationToken)
    {
        // AS is bracketed because it is a SQL keyword; without the brackets the column list would
        // not parse.
        const string command = @"
SELECT 
      [Id]
      ,[StatisticsGroupId]
      ,[Key]
      ,[TimeLineId]   
      ,[StartTime]
      ,[EndTime]
      ,[CarryOverStart]
      ,[CarryOverEnd]
      ,[QueryStarted]
      ,[QueryEnded]  
      ,[ComplexQuery]
      ,[FolderResults]  
      ,[ActivityResults]
      ,[FilterResult0]    
      ,[FilterResult1]    
      ,[FilterResult2]    
      ,[FilterResult3]
      ,[FilterResult4]    
      ,[FilterResult5]
      ,[FilterResult6]
      ,[FilterResult7]
      ,[FilterResult8]
      ,[FilterResult9] 
      ,[AS]    
      ,[FS]    
      ,[Q0]    
      ,[Q1]
      ,[Q2]
      ,[Description]
FROM [Statistics]
ORDER BY [Id] ASC";

        using var connection = GetConnection(cancellationToken);
        cancellationToken.ThrowIfCancellationRequested();

        var reader = connection.ExecuteReader(command);
        while (reader.Read())
        {
            yield return SourceDatabaseDtoMapper.GetSourceDbStatistics(reader);
        }
    }
    
    /// <summary>
    /// Returns all StatisticsGroup rows, Id 0 included, in unspecified order because the query has
    /// no ORDER BY.
    /// </summary>
    public IEnumerable<SourceDbStatisticsGroup> GetStatisticsGroups(CancellationToken cancellationToken)
    {
        const string command = @"
SELECT
      [Id]
      ,[Key]
      ,[DisplayName]
      ,[ParentKey]
FROM [StatisticsGroup]";
        
        using var connection = GetConnection(cancellationToken);
        cancellationToken.ThrowIfCancellationRequested();

        var reader = connection.ExecuteReader(command);
        while (reader.Read())
        {
            yield return SourceDatabaseDtoMapper.GetSourceDbStatisticsGroup(reader);
        }
    }
    
    /// <summary>
    /// Reads every Timesheet row across all timelines, in no guaranteed order.
    /// </summary>
    public IEnumerable<SourceTimeSheet> GetTimesheets(CancellationToken cancellationToken)
    {
        const string command = @"
SELECT [DateTimeId]
    , [TimelineId]
    , [DocumentId]
    , [Key]
    , [SamplingStart]
    , [SamplingEnd]
    , [MaximumP]
    , [CoverageIndex]
    , [ActivityIndex]
    , [SimpleQueryIndex]
    , [ComplexQueryIndex]
    , [ActivityStatisticsData]
    , [SimpleQueryData]
    , [ComplexQueryData]
    , [RawDataCoverage]
    , [MigrationId] 
FROM Timesheet";
        
        using var connection = GetConnection(cancellationToken);
        cancellationToken.ThrowIfCancellationRequested();

        var reader = connection.ExecuteReader(command);
        while (reader.Read())
        {
            yield return SourceDatabaseDtoMapper.GetSourceTimesheet(reader);
        }
    }
    
    /// <summary>
    /// Reads every tag shortcut row, in no guaranteed order.
    /// </summary>
    public IEnumerable<SourceTagShortcut> GetTagShortcuts(CancellationToken cancellationToken)
    {
        const string command = @"
SELECT [Id]
      ,[Prefix]
      ,[Settings]
      ,[Description]
      ,[Name]
FROM [TagShortcut]";

        using var connection = GetConnection(cancellationToken);
        cancellationToken.ThrowIfCancellationRequested();

        var reader = connection.ExecuteReader(command);
        while (reader.Read())
        {
            yield return SourceDatabaseDtoMapper.GetSourceTagShortcut(reader);
        }
    }
    
    /// <summary>
    /// Unlike the iterator methods, this runs eagerly and returns an array. The stored JSON
    /// document is deserialized and then converted with ToSourcePinnedTags.
    /// </summary>
    public SourcePinnedTag[] GetPinnedTags(CancellationToken cancellationToken)
    {
        const string command = @"
SELECT [Value]
FROM [Setting]
WHERE [Name] = 'Migrator.PinnedTagsDocument'";

        using var connection = GetConnection(cancellationToken);
        cancellationToken.ThrowIfCancellationRequested();

        var json = connection.ExecuteScalar<string>(command);
        // When the setting holds no JSON the result is null, not an empty array, so callers must
        // check before iterating.
        return json is not null
            ? JsonConvert.DeserializeObject<SourcePinnedTagsDocument>(json).ToSourcePinnedTags()
            : default;
    }
    
    /// <summary>
    /// Same pattern as GetDatabaseSettings: one settings row is read as JSON, and the result is
    /// default when no value comes back.
    /// </summary>
    public SourceLastActiveTagController GetLastActiveTagController(CancellationToken cancellationToken)
    {
        const string command = "SELECT [Value] FROM [Setting] WHERE [Name] = \'Manictime.LastActiveTagController, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null\'";
        
        using var connection = GetConnection(cancellationToken);
        cancellationToken.ThrowIfCancellationRequested();

        var json = connection.ExecuteScalar<string>(command);
        return json is not null
            ? JsonConvert.DeserializeObject<SourceLastActiveTagController>(json)
            : default;
    }
    
    /// <summary>
    /// Reads the settings row named in the query and deserializes it; the result is default when
    /// there is no value.
    /// </summary>
    public SourceLastStopwatchTag GetLastStopwatchTag(CancellationToken cancellationToken)
    {
        const string command = "SELECT [Value] FROM [Setting] WHERE [Name] = \'Manictime.LastStopwatchTag, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null\'";
        
        using var connection = GetConnection(cancellationToken);
        cancellationToken.ThrowIfCancellationRequested();

        var json = connection.ExecuteScalar<string>(command);
        return json is not null
            ? JsonConvert.DeserializeObject<SourceLastStopwatchTag>(json)
            : default;
    }
    
    /// <summary>
    /// Follows the same single-setting pattern; a missing value gives default rather than an
    /// exception.
    /// </summary>
    public SourceLastTimerDurations GetLastTimerDurations(CancellationToken cancellationToken)
    {
        const string command = "SELECT [Value] FROM [Setting] WHERE [Name] = \'Manictime.LastTimerDurations, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null\'";
        
        using var connection = GetConnection(cancellationToken);
        cancellationToken.ThrowIfCancellationRequested();

        var json = connection.ExecuteScalar<string>(command);
        return json is not null
            ? JsonConvert.DeserializeObject<SourceLastTimerDurations>(json)
            : default;
    }
}
