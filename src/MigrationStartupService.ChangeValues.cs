/*
 * Builds the ChangeValues for folder, group, group-list and activity changes, and migrates single
 * groups into the change queue. TryMigrateGroup first migrates a group's folder and then builds
 * the group's values. It either reuses an existing change with the same entity-key hash or queues
 * a new change. Either way it records the source-id-to-change-id mapping in dictionaries the
 * caller shares across calls. Group lists and activities refer to groups only through those change
 * ids, so their groups have to be migrated before their values are built.
 */
using System.Collections.Generic;
using System.Linq;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source;
using Shared.Storage.Timelines.ChangeLogs;
using Shared.Storage.Timelines.ChangeLogs.Schema;

// The values of the folder, group, group-list and activity changes BuildChangeLogs and ReadChangeLogs write.
internal partial class MigrationStartupService
{
    /// <summary>
    /// Returns true when the group ends up mapped to a change id. Removing the group from
    /// aGroupsById marks it handled. A second call for the same id therefore takes the first branch
    /// and reports whether a mapping exists, and an id never in the source returns false.
    /// </summary>
    internal static bool TryMigrateGroup(string aDatabaseUri, ChangeLogSchema aSchema, int aGroupId, Dictionary<int, int> aFolderChangeLogIdBySourceId, Dictionary<int, int> aGroupChangeLogIdBySourceId
        , Dictionary<int, string> aKeysById, Dictionary<int, SourceGroup> aGroupsById, Dictionary<int, SourceFolder> aFoldersById, List<Change> aChangeQueue
        , Dictionary<string, int> aGroupChangeLogIdByHash, ref RandomSequence aRandomSequence, ref int aTimelinePosition)
    {
        if (!aGroupsById.TryGetValue(aGroupId, out var lGroup))
            return aGroupChangeLogIdBySourceId.ContainsKey(aGroupId);

        // When the folder cannot be migrated, the group carries on without a folder instead of
        // failing.
        if (lGroup.FolderId.HasValue
            && !TryMigrateFolder(aDatabaseUri, lGroup.FolderId.Value, aFolderChangeLogIdBySourceId, aFoldersById, aChangeQueue, ref aRandomSequence, ref aTimelinePosition))
            lGroup = lGroup.WithoutFolder();

        var lGroupChangeLogValues = CreateGroupValues(aDatabaseUri, lGroup, aFolderChangeLogIdBySourceId);
        // The schema's entity-key column for groups picks the value that Describe turns into a
        // hash. A null hash turns off the reuse of existing changes below.
        var lGroupHash = Describe(lGroupChangeLogValues.GetValue<object>(aSchema.Entities[EntityTypes.Group].EntityKeyColumn));

        aGroupsById.Remove(aGroupId);
        aKeysById[aGroupId] = lGroup.Key;

        // Groups whose key values describe alike share one change. The later group maps to the
        // earlier group's change id and queues nothing.
        if (lGroupHash != null && aGroupChangeLogIdByHash.TryGetValue(lGroupHash, out var lExistingChangeLogId))
        {
            aGroupChangeLogIdBySourceId.Add(aGroupId, lExistingChangeLogId);
            return true;
        }

        // The random sequence advances and the position is pre-incremented for every new change.
        // For example, a position of 4 gives this change 5 and leaves aTimelinePosition at 5 for
        // the caller.
        aRandomSequence = aRandomSequence.CreateNextOne();
        var lGroupTimelineEvent = aRandomSequence.CreateChange(EntityTypes.Group, ++aTimelinePosition, lGroupChangeLogValues);
        aChangeQueue.Add(lGroupTimelineEvent);
        if (lGroupHash != null)
            aGroupChangeLogIdByHash.Add(lGroupHash, lGroupTimelineEvent.Id);
        aGroupChangeLogIdBySourceId.Add(aGroupId, lGroupTimelineEvent.Id);
        return true;
    }

    private static ChangeValues CreateFolderValues(string aDatabaseUri, SourceFolder aFolder)
    {
        var lDisplayName = aFolder.DisplayName;
        // Only the document schema derives an empty display name from the folder key hash; other
        // schemas keep the empty name.
        if (string.IsNullOrEmpty(lDisplayName) && aDatabaseUri == ChangeLogSchemas.Document.Name)
            lDisplayName = DocumentFolderKeys.GetDisplayNameFromKeyHash(aFolder.Key);

        return new ChangeValues
        {
            { "Key", aFolder.Key },
            { "DisplayName", lDisplayName },
            { "Color", aFolder.Color }
        };
    }

    private static ChangeValues CreateGroupValues(string aDatabaseUri, SourceGroup aGroup, Dictionary<int, int> aFolderChangeLogIdBySourceId)
    {
        var lDisplayName = aGroup.DisplayName;
        if (string.IsNullOrEmpty(lDisplayName) && aDatabaseUri == ChangeLogSchemas.ComputerUsage.Name)
            lDisplayName = ComputerUsageKeys.GetDisplayNameFromKeyHash(aGroup.Key);

        var lValues = new ChangeValues();
        // An empty id map is passed where activities pass their activity-change map, so no id
        // lookup during text mapping can succeed for a group.
        foreach (var lTextValue in SourceEntityTextDataHelper.GetMappedValuesFromTextData(aGroup.TextData, new Dictionary<int, int>()))
            lValues.Add(lTextValue.Key, lTextValue.Value);

        lValues.Add("Key", aGroup.Key);
        lValues.Add("DisplayName", lDisplayName);
        lValues.Add("Color", aGroup.Color);
        lValues.Add("SkipColor", aGroup.SkipColor);
        lValues.Add("DeleteWhenNotUsed", aGroup.DeleteWhenNotUsed);
        // FolderId is written only if the folder already has a change id. TryMigrateGroup migrates
        // the folder before calling this.
        if (aGroup.FolderId.HasValue && aFolderChangeLogIdBySourceId.TryGetValue(aGroup.FolderId.Value, out var lFolderChangeLogId))
            lValues.Add("FolderId", lFolderChangeLogId);
        return lValues;
    }

    // a group list names its groups by the ids of their changes; that array is its entity key
    private static ChangeValues CreateGroupListValues(SourceGroupList aGroupList, Dictionary<int, int> aGroupChangeLogIdBySourceId)
    {
        // The indexer throws KeyNotFoundException for a group with no change id, so every group in
        // the list must be mapped first.
        return new ChangeValues
        {
            { "GroupIds", aGroupList.GroupIds.Select(o => aGroupChangeLogIdBySourceId[o]).ToArray() },
            { "Color", aGroupList.Color },
            { "DeleteWhenNotUsed", aGroupList.DeleteWhenNotUsed }
        };
    }

    // null when the activity's group or group list has no change to refer to
    private static ChangeValues CreateActivityValues(string aDatabaseUri, SourceActivity aActivity, Dictionary<int, string> aKeysById, Dictionary<int, int> aGroupChangeLogIdBySourceId
        , Dictionary<int, int> aGroupListChangeLogIdBySourceId, Dictionary<int, int> aActivityChangeLogIdBySourceId)
    {
        var lValues = new ChangeValues();
        foreach (var lTextValue in SourceEntityTextDataHelper.GetMappedValuesFromTextData(aActivity.TextData, aActivityChangeLogIdBySourceId))
            lValues.Add(lTextValue.Key, lTextValue.Value);

        var lDisplayName = aActivity.DisplayName;
        if (aActivity.GroupId.HasValue)
        {
            // Unlike CreateGroupListValues, a missing mapping is not an exception here; the null
            // return tells the caller to leave this activity out.
            if (!aGroupChangeLogIdBySourceId.TryGetValue(aActivity.GroupId.Value, out var lGroupChangeLogId))
                return null;
            lValues.Add("GroupId", lGroupChangeLogId);
            // The fallback name uses the key that TryMigrateGroup stored in aKeysById, which is
            // still there after the group is removed from aGroupsById.
            if (string.IsNullOrEmpty(lDisplayName) && aDatabaseUri == ChangeLogSchemas.ComputerUsage.Name && aKeysById.TryGetValue(aActivity.GroupId.Value, out var lGroupKey))
                lDisplayName = ComputerUsageKeys.GetDisplayNameFromKeyHash(lGroupKey);
        }
        if (aActivity.GroupListId.HasValue)
        {
            if (!aGroupListChangeLogIdBySourceId.TryGetValue(aActivity.GroupListId.Value, out var lGroupListChangeLogId))
                return null;
            lValues.Add("GroupListId", lGroupListChangeLogId);
        }

        // DisplayName is always added, even when it is still null or empty.
        lValues.Add("DisplayName", lDisplayName);
        lValues.Add("StartTime", aActivity.StartTime);
        lValues.Add("EndTime", aActivity.EndTime);
        return lValues;
    }
}
