/*
 * Reads migration input from the source store through sourceReader and turns it into settings
 * entries and change records. Settings are updated by reassigning the ref DynamicSettings
 * parameter with the result of each Add call. Change logs are read per table. Document tables
 * start from a fixed pair of folder keys, computer-usage tables from four fixed group keys plus
 * their unmapped folders, and per-timeline folders are read separately. The records come from
 * TryMigrateFolder or TryMigrateGroup, which append to one change list and receive a
 * RandomSequence and change id by ref. Every step runs inside a logger scope.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Linq;
using System.Threading;
using ManicTime.Client.Win.Migrator.Commands.Migrate;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Server;
using Oblatix.ManicTime.Shared;
using Oblatix.ManicTime.Shared.StartupServices;
using Shared.Storage;
using Shared.Storage.Timelines.ChangeLogs;
using Shared.Storage.Timelines.ChangeLogs.Schema;

internal partial class MigrationStartupService : IStartupService
{
    private void UpdateSettingsFromSource(ref DynamicSettings settings, CancellationToken cancellationToken)
    {
        using (Logger.BeginScope(ResourceStrings.GetString(34291), null))
        {
            int? sourceValue = sourceReader.GetSequenceValue(ResourceStrings.GetString(34077), cancellationToken);
            // A null or zero value leaves settings untouched; only a present, nonzero value adds
            // an entry.
            if (sourceValue.HasValue && sourceValue.Value != 0)
            {
                settings = settings.Add(ResourceStrings.GetString(34067), sourceValue.Value);
            }
        }
    }

    private void ApplyTargetSettings(MigrationInfo migration, ref DynamicSettings settings, CancellationToken cancellationToken)
    {
        SettingsServerDto[] otherServers = default;
        using (Logger.BeginScope(ResourceStrings.GetString(34105), null))
        {
            Tuple<int?, SettingsServerDto[]> result = ServerMigration.MigrateServers(sourceReader, importSink, migration, cancellationToken);
            int? primaryServerId = result.Item1;
            SettingsServerDto[] servers = result.Item2;
            // When no servers come back, this returns before SetPrimaryServer, so neither
            // migration nor settings change.
            if (!servers.Any())
            {
                return;
            }
            migration.SetPrimaryServer(primaryServerId);
            // First throws InvalidOperationException if servers exist but none passes
            // IsSyncNotPaused. For example, A (paused), B, C gives server B and otherServers [A,
            // C].
            SettingsServerDto server = servers.First(DelegateCache.Instance.IsSyncNotPaused);
            // Except compares by equality and yields distinct elements, so duplicates of other
            // servers collapse to one.
            otherServers = servers.Except(new[] { server }).ToArray();
            settings = settings.Add(ResourceStrings.GetString(34122), server);
            settings = settings.Add(ResourceStrings.GetString(34115), otherServers);
        }
    }

    private Change[] ReadChangeLogs(string tableName, ChangeLogSchema schema, Dictionary<int, int> folderIdMap, Dictionary<int, int> groupIdMap, Dictionary<int, string> namesById, Dictionary<string, int> idsByName, CancellationToken cancellationToken)
    {
        // changeContext.Map refers to the same dictionary instance as folderIdMap, which is then
        // handed to each TryMigrate call.
        var changeContext = new DocumentChangeContext();
        changeContext.Map = folderIdMap;
        using (Logger.BeginScope(ResourceStrings.GetString(34156), null))
        {
            if (tableName == ChangeLogSchemas.Document.Name)
            {
                var folderContext = new DocumentFolderContext();
                var folderKeys = new[] { DocumentFolderKeys.GetKeyHashFromKey(DocumentFolderKeys.WebSites), DocumentFolderKeys.GetKeyHashFromKey(DocumentFolderKeys.Files) };
                folderContext.Folders = sourceReader.GetFolders(folderKeys, cancellationToken).ToDictionary(DelegateCache.Instance.GetFolderId);
                // Every key without a returned folder is collected by display key, so the
                // exception names all missing keys at once.
                var missingKeys = folderKeys.Where(folderContext.IsMissing).Select(DocumentFolderKeys.GetDisplayKeyFromKeyHash).ToArray();
                if (missingKeys.Any())
                {
                    throw new InvalidOperationException(string.Concat(ResourceStrings.GetString(34163), string.Join(ResourceStrings.GetString(33930), missingKeys), ResourceStrings.GetString(33927)));
                }
                var changes = new List<Change>();
                // sequence starts null and changeId at 0. Both go by ref, so each TryMigrateFolder
                // call continues from the values the previous call left.
                RandomSequence sequence = null;
                var changeId = 0;
                // Folders are visited in folderKeys order, and only after the check above found no
                // missing key.
                foreach (var folder in folderKeys.Select(folderContext.FindFolder))
                {
                    TryMigrateFolder(tableName, folder.FolderId, changeContext.Map, folderContext.Folders, changes, ref sequence, ref changeId);
                }
                return changes.ToArray();
            }
            if (tableName == ChangeLogSchemas.ComputerUsage.Name)
            {
                var usageContext = new ComputerUsageContext();
                var groupKeys = new[]
                {
                    ComputerUsageKeys.GetKeyHashFromKey(ComputerUsageKeys.Active),
                    ComputerUsageKeys.GetKeyHashFromKey(ComputerUsageKeys.Away),
                    ComputerUsageKeys.GetKeyHashFromKey(ComputerUsageKeys.SessionLocked),
                    ComputerUsageKeys.GetKeyHashFromKey(ComputerUsageKeys.PowerOff)
                };
                usageContext.GroupsById = sourceReader.GetGroups(groupKeys, cancellationToken).ToDictionary(DelegateCache.Instance.GetGroupId);
                var missingKeys = groupKeys.Where(usageContext.IsMissing).Select(ComputerUsageKeys.GetDisplayKeyFromKeyHash).ToArray();
                if (missingKeys.Any())
                {
                    throw new InvalidOperationException(string.Concat(ResourceStrings.GetString(33947), string.Join(ResourceStrings.GetString(33930), missingKeys), ResourceStrings.GetString(33927)));
                }
                var changes = new List<Change>();
                RandomSequence sequence = null;
                var changeId = 0;
                // Only folders that groups reference and that are not yet mapped get fetched.
                // Distinct keeps a folder shared by several groups from being requested twice. For
                // example, groups in folders 5, 5 and 7 with 7 already mapped give [5].
                int[] folderIds = usageContext.GroupsById.Values
                    .Where(DelegateCache.Instance.HasGroupFolderId)
                    .Select(DelegateCache.Instance.GetGroupFolderId)
                    .Distinct()
                    .Where(changeContext.IsNotMapped)
                    .ToArray();
                var folders = new Dictionary<int, SourceFolder>();
                // The source query is skipped when no folder needs fetching, leaving folders
                // empty.
                if (folderIds.Any())
                {
                    folders.AddRange(sourceReader.GetFolders(folderIds, cancellationToken).ToDictionary(DelegateCache.Instance.GetFolderId));
                }
                foreach (var group in groupKeys.Select(usageContext.FindGroup))
                {
                    // All groups share one change list, sequence and changeId, so ids keep
                    // increasing across groups.
                    TryMigrateGroup(tableName, schema, group.GroupId, changeContext.Map, groupIdMap, namesById, usageContext.GroupsById, folders, changes, idsByName, ref sequence, ref changeId);
                }
                return changes.ToArray();
            }
            // Any table other than the document or computer-usage table yields an empty array.
            return new Change[0];
        }
    }

    /// <summary>
    /// Here changeId is taken by value, so whatever the calls below advance it to is not returned
    /// to the caller.
    /// </summary>
    private Change[] ReadChangeLogsByFolder(string tableName, int timelineId, Dictionary<int, int> folderIdMap, RandomSequence sequence, int changeId, CancellationToken cancellationToken)
    {
        var changeContext = new FolderChangeContext();
        changeContext.IdMap = folderIdMap;
        using (Logger.BeginScope(ResourceStrings.GetString(33939), null))
        {
            var filterContext = new FolderFilterContext();
            SourceFolder[] folders = sourceReader.GetFolders(timelineId, cancellationToken).ToArray();
            filterContext.FolderIds = folders.Select(DelegateCache.Instance.GetFolderId).Distinct().Where(changeContext.IsNotMapped).ToArray();
            // Returns empty when every folder of the timeline is already in the id map.
            if (!filterContext.FolderIds.Any())
            {
                return new Change[0];
            }
            var changes = new List<Change>();
            foreach (var folder in folders)
            {
                // childFolders holds only the unmapped folders and has the same content on every
                // iteration, while the outer loop visits all folders, mapped ones included.
                var childFolders = folders.Where(filterContext.ContainsFolderId).ToDictionary(DelegateCache.Instance.GetFolderId);
                TryMigrateFolder(tableName, folder.FolderId, changeContext.IdMap, childFolders, changes, ref sequence, ref changeId);
            }
            return changes.ToArray();
        }
    }
}
