using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Oblatix.ManicTime.Shared.Helpers;
using Oblatix.ManicTime.Shared.StartupServices;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source;
using Shared.Storage;
using Shared.Storage.Timelines.ChangeLogs;
using Shared.Storage.Timelines.ChangeLogs.Indexes.EntityKey;
using Shared.Storage.Timelines.ChangeLogs.Schema;

internal partial class MigrationStartupService : IStartupService
{
    #region Private method(s)

    #region Convert Activity row

    /// <summary>
    /// Converts one activity batch into changes. Any folder, group or group-list change an activity
    /// needs is emitted before that activity. The id maps are shared across batches and updated
    /// here, so entities migrated in earlier batches are not emitted again. The caller recovers the
    /// advanced sequence and position from the returned changes.
    /// </summary>
    private Change[] BuildChangeLogs(string aDatabaseUri, ChangeLogSchema aSchema, SourceActivity[] aActivities, Dictionary<int, int> aFolderChangeLogIdBySourceId, Dictionary<int, int> aGroupChangeLogIdBySourceId
        , Dictionary<int, int> aGroupListChangeLogIdBySourceId, Dictionary<int, string> aKeysById, Dictionary<string, int> aGroupChangeLogIdByHash, Dictionary<string, int> aGroupListChangeLogIdByHash
        , Dictionary<int, int> aActivityChangeLogIdBySourceId, RandomSequence aRandomSequence, int aTimelinePosition, CancellationToken aCancellationToken)
    {
        aCancellationToken.ThrowIfCancellationRequested();

        // Loads only group lists not already migrated. Distinct makes each id read once.
        var lGroupListIdentifiers = aActivities
            .Where(o => o.GroupListId.HasValue)
            .Select(o => o.GroupListId.Value)
            .Distinct()
            .Where(o => !aGroupListChangeLogIdBySourceId.ContainsKey(o))
            .ToArray();

        var lGroupListsById = new Dictionary<int, SourceGroupList>();
        if (lGroupListIdentifiers.Any())
        {
            // Dictionary.Add throws if the reader returns the same id twice.
            sourceReader.GetGroupLists(lGroupListIdentifiers, aCancellationToken)
                .Each(o => lGroupListsById.Add(o.Id, o));

            var lMissingGroupListIdentifiers = lGroupListIdentifiers.Where(o => !lGroupListsById.ContainsKey(o)).ToArray();
            // Missing ids are only logged. Activities that reference them are skipped below
            // because the TryMigrate methods return false.
            if (lMissingGroupListIdentifiers.Any())
                Logger.Error(new InvalidOperationException($"Data integrity problem, could not read identifiers from the source database when converting activities. Missing group list snapshot ids: {string.Join(", ", lMissingGroupListIdentifiers)}{ResourceStrings.GetString(33927)}"));
        }

        aCancellationToken.ThrowIfCancellationRequested();

        // Includes the groups of the lists just loaded, so group lists must be read before groups.
        var lGroupIdentifiers = aActivities
            .Where(o => o.GroupId.HasValue)
            .Select(o => o.GroupId.Value)
            .Concat(lGroupListsById.Values.SelectMany(o => o.GroupIds))
            .Distinct()
            .Where(o => !aGroupChangeLogIdBySourceId.ContainsKey(o))
            .ToArray();

        var lGroupsById = new Dictionary<int, SourceGroup>();
        if (lGroupIdentifiers.Any())
        {
            sourceReader.GetGroups(lGroupIdentifiers, aCancellationToken)
                .Each(o => lGroupsById.Add(o.Id, o));

            var lMissingIdentifiers = lGroupIdentifiers.Where(o => !lGroupsById.ContainsKey(o)).ToArray();
            if (lMissingIdentifiers.Any())
                Logger.Error(new InvalidOperationException($"Data integrity problem, could not read identifiers from the source database when converting activities. Missing group snapshot ids: {string.Join(", ", lMissingIdentifiers)}{ResourceStrings.GetString(33927)}"));
        }

        aCancellationToken.ThrowIfCancellationRequested();

        // Folders come only from groups loaded in this batch. Groups migrated earlier already have
        // their folders mapped.
        var lFolderIdentifiers = lGroupsById.Values
            .Where(o => o.FolderId.HasValue)
            .Select(o => o.FolderId.Value)
            .Distinct()
            .Where(o => !aFolderChangeLogIdBySourceId.ContainsKey(o))
            .ToArray();

        var lFoldersById = new Dictionary<int, SourceFolder>();
        if (lFolderIdentifiers.Any())
        {
            sourceReader.GetFolders(lFolderIdentifiers, aCancellationToken)
                .Each(o => lFoldersById.Add(o.Id, o));

            var lMissingFolderIdentifiers = lFolderIdentifiers.Where(o => !lFoldersById.ContainsKey(o)).ToArray();
            if (lMissingFolderIdentifiers.Any())
                Logger.Error(new InvalidOperationException($"Data integrity problem, could not read identifiers from the source database when converting activities. Missing folder snapshot ids: {string.Join(", ", lMissingFolderIdentifiers)}{ResourceStrings.GetString(33927)}"));
        }

        var lChangeQueue = new List<Change>();
        foreach (var lActivity in aActivities)
        {
            var lGroupId = lActivity.GroupId;
            // An activity whose group cannot be resolved is skipped entirely.
            if (lGroupId.HasValue)
                if (!TryMigrateGroup(aDatabaseUri, aSchema, lGroupId.Value, aFolderChangeLogIdBySourceId, aGroupChangeLogIdBySourceId, aKeysById, lGroupsById, lFoldersById
                    , lChangeQueue, aGroupChangeLogIdByHash, ref aRandomSequence, ref aTimelinePosition))
                    continue;

            var lGroupListId = lActivity.GroupListId;
            if (lGroupListId.HasValue)
                if (!TryMigrateGroupList(aDatabaseUri, aSchema, lGroupListId.Value, aFolderChangeLogIdBySourceId, aGroupChangeLogIdBySourceId, aGroupListChangeLogIdBySourceId, aKeysById
                    , lGroupListsById, lGroupsById, lFoldersById, lChangeQueue, aGroupChangeLogIdByHash, aGroupListChangeLogIdByHash, ref aRandomSequence, ref aTimelinePosition))
                    continue;

            var lActivityEntityValues = CreateActivityValues(aDatabaseUri, lActivity, aKeysById, aGroupChangeLogIdBySourceId, aGroupListChangeLogIdBySourceId, aActivityChangeLogIdBySourceId);
            if (lActivityEntityValues == null)
                continue;

            // Every change takes a fresh sequence. The position is pre-incremented, so the first
            // change gets aTimelinePosition + 1.
            aRandomSequence = aRandomSequence.CreateNextOne();
            var lActivityTimelineEvent = aRandomSequence.CreateChange(EntityTypes.Activity, ++aTimelinePosition, lActivityEntityValues);
            lChangeQueue.Add(lActivityTimelineEvent);
            // Activity ids are recorded only for schemas at or above the Application version.
            // Below it, the map is left unchanged.
            if (aSchema.Version >= ChangeLogSchemas.Application.Version)
                aActivityChangeLogIdBySourceId.Add(lActivity.Id, lActivityTimelineEvent.Id);
        }

        return lChangeQueue.ToArray();
    }

    private bool TryMigrateGroupList(string aDatabaseUri, ChangeLogSchema aSchema, int aGroupListId, Dictionary<int, int> aFolderChangeLogIdBySourceId, Dictionary<int, int> aGroupChangeLogIdBySourceId
        , Dictionary<int, int> aGroupListChangeLogIdBySourceId, Dictionary<int, string> aKeysById, Dictionary<int, SourceGroupList> aGroupListsById, Dictionary<int, SourceGroup> aGroupsById
        , Dictionary<int, SourceFolder> aFoldersById, List<Change> aChangeQueue, Dictionary<string, int> aGroupChangeLogIdByHash, Dictionary<string, int> aGroupListChangeLogIdByHash
        , ref RandomSequence aRandomSequence, ref int aTimelinePosition)
    {
        // Not in the loaded set means either migrated earlier (true) or absent from the source
        // (false).
        if (!aGroupListsById.TryGetValue(aGroupListId, out var lGroupList))
            return aGroupListChangeLogIdBySourceId.ContainsKey(aGroupListId);

        // Every member group must migrate before the list does. One failure aborts both the list
        // and the activity using it.
        foreach (var lGroupId in lGroupList.GroupIds)
        {
            if (!TryMigrateGroup(aDatabaseUri, aSchema, lGroupId, aFolderChangeLogIdBySourceId, aGroupChangeLogIdBySourceId, aKeysById, aGroupsById, aFoldersById
                , aChangeQueue, aGroupChangeLogIdByHash, ref aRandomSequence, ref aTimelinePosition))
                return false;
        }

        var lGroupListChangeLogValues = CreateGroupListValues(lGroupList, aGroupChangeLogIdBySourceId);
        // The hash joins member change-log ids with a resource separator, e.g. groups 5 and 7 give
        // "5<sep>7". Lists with the same ids in the same order share one change.
        var lGroupListHash = string.Join(ResourceStrings.GetString(33990), lGroupListChangeLogValues.GetValue<int[]>(aSchema.Entities[EntityTypes.GroupList].EntityKeyColumn));

        // Reuses the existing change. No sequence or position is consumed.
        if (aGroupListChangeLogIdByHash.ContainsKey(lGroupListHash))
        {
            var lExistingChangeLogId = aGroupListChangeLogIdByHash[lGroupListHash];
            // Removing the list from the loaded set makes later lookups of this id take the
            // already-migrated branch.
            aGroupListsById.Remove(lGroupList.Id);
            aGroupListChangeLogIdBySourceId.Add(lGroupList.Id, lExistingChangeLogId);
            return true;
        }

        aRandomSequence = aRandomSequence.CreateNextOne();
        var lGroupListTimelineEvent = aRandomSequence.CreateChange(EntityTypes.GroupList, ++aTimelinePosition, lGroupListChangeLogValues);
        aChangeQueue.Add(lGroupListTimelineEvent);
        aGroupListChangeLogIdByHash.Add(lGroupListHash, lGroupListTimelineEvent.Id);
        aGroupListsById.Remove(lGroupList.Id);
        aGroupListChangeLogIdBySourceId.Add(lGroupList.Id, lGroupListTimelineEvent.Id);
        return true;
    }

    private static bool TryMigrateFolder(string aDatabaseUri, int aFolderId, Dictionary<int, int> aFolderChangeLogIdBySourceId, Dictionary<int, SourceFolder> aFoldersById
        , List<Change> aChangeQueue, ref RandomSequence aRandomSequence, ref int aTimelinePosition)
    {
        // Same rule as for group lists: a folder absent from the loaded set succeeds only if it
        // was migrated earlier.
        if (!aFoldersById.TryGetValue(aFolderId, out var lSourceFolder))
            return aFolderChangeLogIdBySourceId.ContainsKey(aFolderId);

        aRandomSequence = aRandomSequence.CreateNextOne();
        var lFolderTimelineEvent = aRandomSequence.CreateChange(EntityTypes.Folder, ++aTimelinePosition, CreateFolderValues(aDatabaseUri, lSourceFolder));
        aChangeQueue.Add(lFolderTimelineEvent);
        // Removal ensures each folder is emitted at most once.
        aFoldersById.Remove(lSourceFolder.Id);
        aFolderChangeLogIdBySourceId.Add(lSourceFolder.Id, lFolderTimelineEvent.Id);
        return true;
    }

    #endregion

    #endregion Private method(s)

    #region Static private method(s)

    public static EntityKeyItem CreateEntityKey(Change aChange, ChangeLogSchema aSchema)
    {
        var lEntityKeyColumn = aSchema.Entities[aChange.EntityType].EntityKeyColumn;
        // Entity types without a key column produce no index entry.
        if (lEntityKeyColumn == null)
            return null;

        return new EntityKeyItem(aChange.EntityType, Describe(aChange.GetValues().GetValue<object>(lEntityKeyColumn)), aChange.Entity.Id, aChange.Id);
    }

    /// <summary>
    /// int[] keys are joined with the same separator as the group-list hash, so both produce
    /// matching strings.
    /// </summary>
    private static string Describe(object aValue) => EntityKeysHelper.CreateEntityKeyString(aValue is int[] lIds ? string.Join(ResourceStrings.GetString(33990), lIds) : Convert.ToString(aValue));

    #endregion Static private method(s)
}
