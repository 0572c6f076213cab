using System.Collections.Generic;
using System.Linq;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Server;
using Shared.Storage.Timelines.ChangeLogs;

// The closures of ReadChangeLogs / ReadChangeLogsByFolder and the cached lambdas they and BuildChangeLogAsync use.
internal partial class MigrationStartupService
{
    /// <summary>
    /// Map is the caller's folderIdMap itself, not a copy, so the caller sees every entry added
    /// through it.
    /// </summary>
    internal sealed class DocumentChangeContext
    {
        public Dictionary<int, int> Map;

        // a folder still to be migrated: not yet mapped to a change
        internal bool IsNotMapped(int folderId) => !Map.ContainsKey(folderId);
    }

    internal sealed class DocumentFolderContext
    {
        public Dictionary<int, SourceFolder> Folders;

        // true when no folder has this key hash (it is missing from the source)
        internal bool IsMissing(string keyHash) => Folders.Values.All(folder => folder.Key != keyHash);

        /// <summary>
        /// First throws when no folder has the hash, so this is only called after IsMissing has
        /// cleared every key.
        /// </summary>
        internal SourceFolder FindFolder(string keyHash) => Folders.Values.First(folder => folder.Key == keyHash);
    }

    internal sealed class ComputerUsageContext
    {
        public Dictionary<int, SourceGroup> GroupsById;

        // true when no group has this key hash (it is missing from the source)
        internal bool IsMissing(string keyHash) => !GroupsById.Values.Any(group => group.Key == keyHash);

        /// <summary>
        /// First throws when no group has the hash, so this is only called after IsMissing has
        /// cleared every key.
        /// </summary>
        internal SourceGroup FindGroup(string keyHash) => GroupsById.Values.First(group => group.Key == keyHash);
    }

    internal sealed class FolderChangeContext
    {
        public Dictionary<int, int> IdMap;

        // a folder still to be migrated: not yet mapped to a change
        internal bool IsNotMapped(int folderId) => !IdMap.ContainsKey(folderId);
    }

    internal sealed class FolderFilterContext
    {
        public int[] FolderIds;

        /// <summary>
        /// This is a linear search of FolderIds for each folder tested.
        /// </summary>
        internal bool ContainsFolderId(SourceFolder folder) => FolderIds.Contains(folder.FolderId);
    }

    internal sealed partial class DelegateCache
    {
        /// <summary>
        /// The methods keep no state, so one shared instance serves every caller.
        /// </summary>
        public static readonly DelegateCache Instance = new DelegateCache();

        internal int GetChangeId(Change change) => change.Id;

        // the selected server is the one whose synchronisation is not paused (ServerMigration.CreateServerSettings)
        internal bool IsSyncNotPaused(SettingsServerDto server) => !server.IsSyncPaused;

        internal int GetFolderId(SourceFolder folder) => folder.FolderId;

        internal int GetGroupId(SourceGroup group) => group.GroupId;
    }
}
