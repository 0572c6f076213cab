/*
 * Holds small conversion and predicate helpers and the state kept by the migration startup
 * service's asynchronous timeline-loading and change-log-building steps. The helpers read optional
 * source ids, classify changes and timelines, and package change bundles as UTF-8 JSON.
 * ChangeLogWriteContext buffers changes in a queue, collects entity keys for non-activity changes,
 * and flushes the queue through the owner's SaveChangesAsync. Between flushes it carries the last
 * written change-log id and a running processed count. The two state-machine structs keep an
 * awaitable method's locals, awaiters and resume point across suspensions.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Oblatix.ManicTime.Shared.DeviceInformation;
using Oblatix.ManicTime.Shared.StartupServices;
using Oblatix.ManicTime.Shared.SystemInformation;
using ManicTime.Client.Win.Migrator.Commands.Migrate;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Core;
using ManicTime.Shared;
using Newtonsoft.Json;
using Shared.Storage;
using Shared.Storage.Databases;
using Shared.Storage.Databases.Sql.Timelines;
using Shared.Storage.Serialization.Dtos;
using Shared.Storage.Timelines;
using Shared.Storage.Timelines.ChangeLogs;
using Shared.Storage.Timelines.ChangeLogs.Indexes;
using Shared.Storage.Timelines.ChangeLogs.Indexes.EntityKey;
using Shared.Storage.Timelines.ChangeLogs.Schema;

internal partial class MigrationStartupService : IStartupService
{
    internal sealed partial class DelegateCache
    {
        /// <summary>
        /// Keeps the bundle id and the original change array, and adds the UTF-8 bytes of a JSON
        /// array of ChangeDto built from each change in order. An empty change array yields the
        /// bytes of an empty JSON array.
        /// </summary>
        internal Triple<int, Change[], byte[]> ToChangeDtoBundle(Pair<int, Change[]> bundle) {
            return new Triple<int, Change[], byte[]>(bundle.First, bundle.Second, Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(bundle.Second.Select<Change, ChangeDto>(ChangeDto.CreateFrom).ToArray())));
        }

        internal int GetChangeBundleId(Triple<int, Change[], byte[]> bundle) {
            return bundle.First;
        }

        internal bool IsActivityChange(Change change) {
            return change.EntityType == EntityTypes.Activity;
        }

        internal bool HasActivityGroupListId(SourceActivity activity) {
            return activity.GroupListId.HasValue;
        }

        /// <summary>
        /// Reads Value directly, so callers check HasActivityGroupListId first; Nullable.Value
        /// throws InvalidOperationException when no value is present.
        /// </summary>
        internal int GetActivityGroupListId(SourceActivity activity) {
            return activity.GroupListId.Value;
        }

        internal bool HasActivityGroupId(SourceActivity activity) {
            return activity.GroupId.HasValue;
        }

        /// <summary>
        /// Same precondition as the group-list read: call only after HasActivityGroupId returns
        /// true.
        /// </summary>
        internal int GetActivityGroupId(SourceActivity activity) {
            return activity.GroupId.Value;
        }

        internal IEnumerable<int> GetSourceGroupIds(SourceGroupList groupList) {
            return groupList.GroupIds;
        }

        internal bool HasGroupFolderId(SourceGroup group) {
            return group.FolderId.HasValue;
        }

        /// <summary>
        /// Call only after HasGroupFolderId returns true, or Value throws.
        /// </summary>
        internal int GetGroupFolderId(SourceGroup group) {
            return group.FolderId.Value;
        }

        /// <summary>
        /// Gives status 0 only to the source type name matched by the resource lookup and 4 to
        /// every other type. GetApplicationTimelineStatus applies the same 0/4 split to the target
        /// type name, checked against the application schema name.
        /// </summary>
        internal int GetTimelineMigrationStatus(SourceTimeline timeline) {
            return (!timeline.SourceTypeName.IsEqual(ResourceStrings.GetString(33815))) ? 4 : 0;
        }

        internal int GetApplicationTimelineStatus(SourceTimeline timeline) {
            return (!timeline.TypeName.IsEqual(ChangeLogSchemas.Application.Name)) ? 4 : 0;
        }
    }

    [StructLayout(LayoutKind.Auto)]
    private partial struct LoadTimelinesStateMachine : IAsyncStateMachine
    {
        /// <summary>
        /// Resume point of the timeline loader; the builder completes the task with one source,
        /// target and view timeline triple per loaded timeline.
        /// </summary>
        public int State;
        public AsyncTaskMethodBuilder<Tuple<SourceTimeline, Timeline, ViewTimeline>[]> Builder;
        public MigrationStartupService Owner;
        public CancellationToken Token;
        private TimelineLoaderType TimelineLoader;
        private ChangeLogLoaderType ChangeLogLoader;
        public MigrationInfo Info;
        private IDisposable Scope;
        private SystemEnvironment Environment;
        private List<Tuple<SourceTimeline, Timeline, ViewTimeline>> LoadedTimelines;
        private SourceTimeline[] Timelines;
        private Dictionary<SourceTimeline, int> TimelineIndexes;
        private int Index;
        private int Count;
        private Dictionary<int, int> IdMap;
        /// <summary>
        /// Each awaiter field holds a pending await while the method is suspended, so only the one
        /// matching the current state is meaningful.
        /// </summary>
        private ConfiguredTaskAwaitable<DeviceInfo>.ConfiguredTaskAwaiter DeviceInfoAwaiter;
        private IEnumerator<SourceTimeline> TimelineEnumerator;
        private Timeline CurrentTimeline;
        private Tuple<ChangeLog, EntityKeyItem[]> ChangeLogResult;
        private ViewTimeline ViewTimelineResult;
        private ConfiguredTaskAwaitable<Timeline>.ConfiguredTaskAwaiter TimelineAwaiter;
        private IDatabaseTransaction Transaction;
        private ConfiguredTaskAwaitable<IDatabaseTransaction>.ConfiguredTaskAwaiter TransactionAwaiter;
        private ConfiguredTaskAwaitable<ViewTimeline>.ConfiguredTaskAwaiter ViewTimelineAwaiter;
        private TaskAwaiter<Tuple<ChangeLog, EntityKeyItem[]>> ChangeLogAwaiter;
        private IDisposable Releaser;
        private ConfiguredTaskAwaitable<ChangeLogIndex>.ConfiguredTaskAwaiter ChangeLogIndexAwaiter;
        private ConfiguredTaskAwaitable.ConfiguredTaskAwaiter CompletionAwaiter;

        /// <summary>
        /// Forwards to the builder so it can link the boxed state machine the first time the method
        /// suspends.
        /// </summary>
        [DebuggerHidden]
        void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
        {
            Builder.SetStateMachine(stateMachine);
        }
    }

    /// <summary>
    /// Shared, mutable state for writing one timeline's change log inside a single transaction.
    /// </summary>
    internal sealed class ChangeLogWriteContext
    {
        public Timeline Timeline;
        public MigrationStartupService Owner;
        public IDatabaseTransaction Transaction;
        public CancellationToken Token;
        public ConcurrentQueue<Change> PendingChanges;
        public List<EntityKeyItem> EntityKeys;
        public int LastChangeLogId;
        public SqlChangeLog SqlLog;
        public int ProcessedCount;
        public Action<long> ProgressCallback;
        public Func<Task> FlushAction;

        /// <summary>
        /// Leaves every field unset; Owner, Timeline, the queue, the key list, SqlLog and
        /// ProgressCallback must be assigned before WriteChange or WriteChangesAsync runs.
        /// </summary>
        public ChangeLogWriteContext()
        {
        }

        internal void WriteChange(Change change)
        {
            PendingChanges.Enqueue(change);
            // Activity changes are only queued; every other entity type also gets an entity key
            // built against the timeline schema.
            if (change.EntityType != EntityTypes.Activity)
            {
                EntityKeys.Add(CreateEntityKey(change, Timeline.Schema));
            }
        }

        internal async Task WriteChangesAsync()
        {
            using (Logger.BeginScope(ResourceStrings.GetString(34780), null))
            {
                // Passes the whole pending queue, the last change-log id written so far and the
                // target table. Item1 of the result is the new last id and Item2 the number of
                // changes saved in this flush.
                Tuple<int, int> result = await Owner.SaveChangesAsync(Transaction, PendingChanges, LastChangeLogId, SqlLog.Id, SqlLog.ChangeLog.TableName, false, Token).ConfigureAwait(false);
                LastChangeLogId = result.Item1;
                // The count is cumulative across flushes: with ProcessedCount 100 and a result of
                // (250, 50), LastChangeLogId becomes 250, ProcessedCount becomes 150, and the
                // callback receives 150.
                ProcessedCount = ProcessedCount + result.Item2;
                ProgressCallback(ProcessedCount);
            }
        }
    }

    [StructLayout(LayoutKind.Auto)]
    private partial struct BuildChangeLogStateMachine : IAsyncStateMachine
    {
        /// <summary>
        /// Resume point of the change-log build; the builder completes with the change log and the
        /// entity keys collected while writing it.
        /// </summary>
        public int State;
        public AsyncTaskMethodBuilder<Tuple<ChangeLog, EntityKeyItem[]>> Builder;
        public Timeline TargetTimeline;
        public MigrationStartupService Owner;
        public IDatabaseTransaction Transaction;
        public CancellationToken Token;
        public int ActivityCount;
        public int TotalActivityCount;
        private ChangeLogWriteContext Context;
        public SourceTimeline CurrentSourceTimeline;
        public Dictionary<int, int> IdMap;
        private IDisposable Scope;
        /// <summary>
        /// Lookup tables the build keeps across awaits so ids resolved earlier stay available after
        /// each resumption.
        /// </summary>
        private Dictionary<int, int> FolderIdMap;
        private Dictionary<int, int> GroupMap;
        private Dictionary<int, int> GroupListIdMap;
        private Dictionary<int, string> NameMap;
        private Dictionary<string, int> KeyMap;
        private Dictionary<string, int> GroupListIdByHash;
        private Action<Change> ChangeCallback;
        private RandomSequence Sequence;
        private RandomSequence SecondSequence;
        private int Remaining;
        private IDisposable Lock;
        private ConfiguredTaskAwaitable<SqlChangeLog>.ConfiguredTaskAwaiter SqlLogAwaiter;
        /// <summary>
        /// Walks source activities in batches, so the write context can be flushed between batches
        /// rather than once at the end.
        /// </summary>
        private IEnumerator<SourceActivity[]> BatchEnumerator;
        private IDisposable Releaser;
        private ConfiguredTaskAwaitable.ConfiguredTaskAwaiter CompletionAwaiter;
        private ConfiguredTaskAwaitable<Tuple<int, int>>.ConfiguredTaskAwaiter PairAwaiter;
    }
}
