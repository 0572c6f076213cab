using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Oblatix.ManicTime.Shared.DeviceInformation;
using Oblatix.ManicTime.Shared.StartupServices;
using Oblatix.ManicTime.Shared.SystemInformation;
using ManicTime.Client.Win.Migrator.Commands.Migrate;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Core;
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
        internal Triple<int, Change[], byte[]> ToChangeDtoBundle(Pair<int, Change[]> bundle) {
            return SingletonHolder322.efm(SingletonHolder319.efg(bundle), SingletonHolder320.efi(bundle), SingletonHolder321.efk(SingletonHolder320.efi(bundle).Select<Change, ChangeDto>(ChangeDto.CreateFrom).ToArray()));
        }

        internal int GetChangeBundleCount(Triple<int, Change[], byte[]> bundle) {
            return SingletonHolder323.efo(bundle);
        }

        internal bool IsActivityChange(Change change) {
            return SingletonHolder209.dwu(SingletonHolder275.ebw(change), EntityTypes.Activity);
        }

        internal bool HasSourceActivityId(SourceActivity activity) {
            int? id = SingletonHolder241.dzg(activity);
            return SingletonHolder200.dwc(ref id);
        }

        internal int GetSourceActivityId(SourceActivity activity) {
            int? id = SingletonHolder241.dzg(activity);
            return SingletonHolder202.dwg(ref id);
        }

        internal bool HasAlternateActivityId(SourceActivity activity) {
            int? id = SingletonHolder240.dze(activity);
            return SingletonHolder200.dwc(ref id);
        }

        internal int GetAlternateActivityId(SourceActivity activity) {
            int? id = SingletonHolder240.dze(activity);
            return SingletonHolder202.dwg(ref id);
        }

        internal IEnumerable<int> GetSourceGroupIds(SourceGroupList groupList) {
            return SingletonHolder252.eac(groupList);
        }

        internal bool HasSourceGroupId(SourceGroup group) {
            int? id = SingletonHolder263.eay(group);
            return SingletonHolder200.dwc(ref id);
        }

        internal int GetSourceGroupId(SourceGroup group) {
            int? id = SingletonHolder263.eay(group);
            return SingletonHolder202.dwg(ref id);
        }

        internal int GetTimelineMigrationStatus(SourceTimeline timeline) {
            return (!SingletonHolder047.dki(SingletonHolder324.efq(timeline), ResourceStrings.GetString(33815))) ? StateCodes.das(4) : StateCodes.das(0);
        }

        internal int GetApplicationTimelineStatus(SourceTimeline timeline) {
            return (!SingletonHolder047.dki(SingletonHolder313.eeu(timeline), SingletonHolder208.dws(SingletonHolder207.dwq(ChangeLogSchemas.Application)))) ? StateCodes.das(4) : StateCodes.das(0);
        }
    }

    [StructLayout(LayoutKind.Auto)]
    private partial struct LoadTimelinesStateMachine : IAsyncStateMachine
    {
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

        [DebuggerHidden]
        void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
        {
            SingletonHolder376.ejq(ref Builder, stateMachine);
        }
    }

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

        public ChangeLogWriteContext()
        {
        }

        internal void WriteChange(Change change)
        {
            SingletonHolder377.ejs(PendingChanges, change);
            if (SingletonHolder302.edy(SingletonHolder275.ebw(change), EntityTypes.Activity))
            {
                SingletonHolder380.ejy(EntityKeys, SingletonHolder379.ejw(change, SingletonHolder378.eju(Timeline)));
            }
        }

        internal async Task WriteChangesAsync()
        {
            using (SingletonHolder177.dui(ResourceStrings.GetString(34780), null))
            {
                Tuple<int, int> result = await SingletonHolder383.eke(Owner, Transaction, PendingChanges, LastChangeLogId, SingletonHolder381.eka(SqlLog), SingletonHolder361.eim(SingletonHolder382.ekc(SqlLog)), false, Token).ConfigureAwait(false);
                LastChangeLogId = SingletonHolder385.eki(result);
                ProcessedCount = ProcessedCount + SingletonHolder386.ekk(result);
                SingletonHolder128.dqo(ProgressCallback, ProcessedCount);
            }
        }
    }

    [StructLayout(LayoutKind.Auto)]
    private partial struct BuildChangeLogStateMachine : IAsyncStateMachine
    {
        public int State;
        public AsyncTaskMethodBuilder<Tuple<ChangeLog, EntityKeyItem[]>> Builder;
        public Timeline TargetTimeline;
        public MigrationStartupService Owner;
        public IDatabaseTransaction Transaction;
        public CancellationToken Token;
        public int Index;
        public int Total;
        private ChangeLogWriteContext Context;
        public SourceTimeline CurrentSourceTimeline;
        public Dictionary<int, int> IdMap;
        private IDisposable Scope;
        private Dictionary<int, int> ActivityMap;
        private Dictionary<int, int> GroupMap;
        private Dictionary<int, int> TimelineMap;
        private Dictionary<int, string> NameMap;
        private Dictionary<string, int> KeyMap;
        private Dictionary<string, int> TagMap;
        private Action<Change> ChangeCallback;
        private RandomSequence Sequence;
        private RandomSequence SecondSequence;
        private int Remaining;
        private IDisposable Lock;
        private ConfiguredTaskAwaitable<SqlChangeLog>.ConfiguredTaskAwaiter SqlLogAwaiter;
        private IEnumerator<SourceActivity[]> BatchEnumerator;
        private IDisposable Releaser;
        private ConfiguredTaskAwaitable.ConfiguredTaskAwaiter CompletionAwaiter;
        private ConfiguredTaskAwaitable<Tuple<int, int>>.ConfiguredTaskAwaiter PairAwaiter;
    }
}
