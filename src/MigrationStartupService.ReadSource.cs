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
        using (SingletonHolder177.dui(ResourceStrings.GetString(34291), null))
        {
            int? sourceValue = SingletonHolder199.dwa(sourceReader, ResourceStrings.GetString(34077), cancellationToken);
            if (sourceValue.HasValue && sourceValue.Value != 0)
            {
                settings = SingletonHolder021.dii(settings, ResourceStrings.GetString(34067), (object)sourceValue.Value);
            }
        }
    }

    private void ApplyTargetSettings(MigrationInfo migration, ref DynamicSettings settings, CancellationToken cancellationToken)
    {
        SettingsServerDto[] otherServers = default;
        using (SingletonHolder177.dui(ResourceStrings.GetString(34105), null))
        {
            Tuple<int?, SettingsServerDto[]> result = SingletonHolder203.dwi(sourceReader, importSink, migration, cancellationToken);
            int? timelineId = result.Item1;
            SettingsServerDto[] servers = result.Item2;
            if (!servers.Any())
            {
                return;
            }
            SingletonHolder205.dwm(migration, timelineId);
            SettingsServerDto server = servers.First(DelegateCache.Instance.IsMissingServerSettings);
            otherServers = servers.Except(new[] { server }).ToArray();
            settings = SingletonHolder021.dii(settings, ResourceStrings.GetString(34122), server);
            settings = SingletonHolder021.dii(settings, ResourceStrings.GetString(34115), otherServers);
        }
    }

    private Change[] ReadChangeLogs(string tableName, ChangeLogSchema schema, Dictionary<int, int> folderIdMap, Dictionary<int, int> groupIdMap, Dictionary<int, string> namesById, Dictionary<string, int> idsByName, CancellationToken cancellationToken)
    {
        var changeContext = new DocumentChangeContext();
        changeContext.Map = folderIdMap;
        using (SingletonHolder177.dui(ResourceStrings.GetString(34156), null))
        {
            if (SingletonHolder209.dwu(tableName, SingletonHolder208.dws(SingletonHolder207.dwq(ChangeLogSchemas.Document))))
            {
                var folderContext = new DocumentFolderContext();
                var folderKeys = new[] { SingletonHolder211.dwy(DocumentFolderKeys.WebSites), SingletonHolder211.dwy(DocumentFolderKeys.Files) };
                folderContext.Folders = SingletonHolder212.dxa(sourceReader, folderKeys, cancellationToken).ToDictionary(DelegateCache.Instance.FolderSortKey);
                var missingKeys = folderKeys.Where(folderContext.AllFoldersMatch).Select(DocumentFolderKeys.GetDisplayKeyFromKeyHash).ToArray();
                if (missingKeys.Any())
                {
                    throw SingletonHolder063.dlo(string.Concat(ResourceStrings.GetString(34163), string.Join(ResourceStrings.GetString(33930), missingKeys), ResourceStrings.GetString(33927)));
                }
                var changes = new List<Change>();
                RandomSequence sequence = null;
                var changeId = 0;
                foreach (var folder in folderKeys.Select(folderContext.FindFolder))
                {
                    TryMigrateFolder(tableName, SingletonHolder217.dxk(folder), changeContext.Map, folderContext.Folders, changes, ref sequence, ref changeId);
                }
                return changes.ToArray();
            }
            if (SingletonHolder209.dwu(tableName, SingletonHolder208.dws(SingletonHolder207.dwq(ChangeLogSchemas.ComputerUsage))))
            {
                var usageContext = new ComputerUsageContext();
                var groupKeys = new[]
                {
                    SingletonHolder222.dxu(ComputerUsageKeys.Active),
                    SingletonHolder222.dxu(ComputerUsageKeys.Away),
                    SingletonHolder222.dxu(ComputerUsageKeys.SessionLocked),
                    SingletonHolder222.dxu(ComputerUsageKeys.PowerOff)
                };
                usageContext.GroupsById = SingletonHolder223.dxw(sourceReader, groupKeys, cancellationToken).ToDictionary(DelegateCache.Instance.GroupSortKey);
                var missingKeys = groupKeys.Where(usageContext.AnyGroupNamed).Select(ComputerUsageKeys.GetDisplayKeyFromKeyHash).ToArray();
                if (missingKeys.Any())
                {
                    throw SingletonHolder063.dlo(string.Concat(ResourceStrings.GetString(33947), string.Join(ResourceStrings.GetString(33930), missingKeys), ResourceStrings.GetString(33927)));
                }
                var changes = new List<Change>();
                RandomSequence sequence = null;
                var changeId = 0;
                int[] folderIds = usageContext.GroupsById.Values
                    .Where(DelegateCache.Instance.HasGroupValue)
                    .Select(DelegateCache.Instance.GroupValue)
                    .Distinct()
                    .Where(changeContext.ContainsId)
                    .ToArray();
                var folders = new Dictionary<int, SourceFolder>();
                if (folderIds.Any())
                {
                    folders.AddRange(SingletonHolder226.dyc(sourceReader, folderIds, cancellationToken).ToDictionary(DelegateCache.Instance.FolderSortKeyB));
                }
                foreach (var group in groupKeys.Select(usageContext.FindGroupNamed))
                {
                    SingletonHolder230.dyk(tableName, schema, SingletonHolder229.dyi(group), changeContext.Map, groupIdMap, namesById, usageContext.GroupsById, folders, changes, idsByName, ref sequence, ref changeId);
                }
                return changes.ToArray();
            }
            return new Change[0];
        }
    }

    private Change[] ReadChangeLogsByFolder(string tableName, int groupId, Dictionary<int, int> folderIdMap, RandomSequence sequence, int changeId, CancellationToken cancellationToken)
    {
        var changeContext = new FolderChangeContext();
        changeContext.IdMap = folderIdMap;
        using (SingletonHolder177.dui(ResourceStrings.GetString(33939), null))
        {
            var filterContext = new FolderFilterContext();
            SourceFolder[] folders = SingletonHolder233.dyq(sourceReader, groupId, cancellationToken).ToArray();
            filterContext.FolderIds = folders.Select(DelegateCache.Instance.FolderSortKeyC).Distinct().Where(changeContext.IsMapped).ToArray();
            if (!filterContext.FolderIds.Any())
            {
                return new Change[0];
            }
            var changes = new List<Change>();
            foreach (var folder in folders)
            {
                var childFolders = folders.Where(filterContext.ContainsFolderId).ToDictionary(DelegateCache.Instance.FolderSortKeyD);
                TryMigrateFolder(tableName, SingletonHolder217.dxk(folder), changeContext.IdMap, childFolders, changes, ref sequence, ref changeId);
            }
            return changes.ToArray();
        }
    }
}
