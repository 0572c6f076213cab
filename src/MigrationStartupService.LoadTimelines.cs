/*
 * Creates the target environment, then walks the ordered source timelines. Each timeline the
 * plug-in helper accepts gets a target timeline, a view timeline, a change log and an entity-key
 * index. The environment document commits in its own transaction first. Each accepted timeline's
 * view timeline, change log and index then share one transaction, so a failure leaves earlier
 * timelines committed. Activity counts for all timelines are gathered before the loop so that
 * progress can be sized from a single total. Two closure classes hold that counting state, and two
 * state-machine structs run the async methods to completion and hand the result or exception to
 * their builders.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Oblatix.ManicTime.Shared.DeviceInformation;
using Oblatix.ManicTime.Shared.Logging;
using Oblatix.ManicTime.Shared.SystemInformation;
using ManicTime.Client.Win.Migrator.Commands.Migrate;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Core;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Plugins;
using Shared.Storage.Databases;
using Shared.Storage.Timelines;
using Shared.Storage.Timelines.ChangeLogs;
using Shared.Storage.Timelines.ChangeLogs.Indexes;
using Shared.Storage.Timelines.ChangeLogs.Indexes.EntityKey;

// LoadTimelinesAsync: every source timeline becomes a target timeline with its view timeline and its change log.
internal partial class MigrationStartupService
{
    // a migrated timeline is known by "t" and its source id (the key ServerMigration gives a shared timeline's home)
    private const string TimelineKeyPrefix = "t";

    private async Task<Tuple<SourceTimeline, Timeline, ViewTimeline>[]> LoadTimelinesAsync(MigrationInfo info, CancellationToken cancellationToken)
    {
        // timelineLoader captures this service and the token for counting; changeLogLoader later
        // receives the counts per timeline.
        var timelineLoader = new TimelineLoaderType { Owner = this, Token = cancellationToken };
        var changeLogLoader = new ChangeLogLoaderType();
        using (Log.BeginScope("LoadTimelinesAsync", null))
        {
            DeviceInfo deviceInfo = await deviceInfoReader.ReadAsync(cancellationToken).ConfigureAwait(false);
            var environment = new SystemEnvironment(deviceInfo);
            // Committed before any timeline is created, so the environment document stays even if
            // a later timeline fails.
            using (IDatabaseTransaction transaction = await sqlDatabase.BeginTransactionAsync(cancellationToken).ConfigureAwait(false))
            {
                await targetCoreDatabase.CreateEnvironmentDocumentAsync(transaction, environment.EnvironmentId, cancellationToken).ConfigureAwait(false);
                transaction.Commit();
            }

            var loadedTimelines = new List<Tuple<SourceTimeline, Timeline, ViewTimeline>>();
            SourceTimeline[] timelines = OrderTimelines(sourceReader.GetTimelines(cancellationToken)).ToArray();
            // Counts are taken for every ordered timeline, including ones skipped later. For
            // example, timelines with 100 and 50 activities, where the second is skipped, still
            // give a total of 150.
            changeLogLoader.TimelineIndexes = timelines.ToDictionary(timeline => timeline, timelineLoader.CountActivities);
            int count = timelines.Sum(changeLogLoader.GetActivityCount);
            // One idMap is passed to every BuildChangeLogAsync call, so ids mapped for one
            // timeline stay visible to the next.
            var idMap = new Dictionary<int, int>();

            foreach (SourceTimeline sourceTimeline in timelines)
            {
                cancellationToken.ThrowIfCancellationRequested();
                // Source id 12 gives the key "t12"; the invariant culture keeps the digits the
                // same on any system culture.
                string timelineKey = TimelineKeyPrefix + sourceTimeline.TimelineId.ToString(CultureInfo.InvariantCulture);
                // the check CreateViewTimelineAsync makes, asked first: a timeline that gets no view timeline gets no target timeline
                if (!TimelinePluginsHelper.MigrateTargetValues(sourceTimeline, timelineKey, info, out _, out _, out _, out _))
                {
                    Log.Info("Timeline {0} ({1}) is not migrated.", sourceTimeline.DisplayName, sourceTimeline.SourceTypeName);
                    continue;
                }
                // The target timeline is created outside the transaction below, so it is not
                // undone if that transaction fails.
                Timeline timeline = await timelineService.CreateTimelineAsync(environment, sourceTimeline.TypeName, timelineKey, cancellationToken).ConfigureAwait(false);

                using (IDatabaseTransaction transaction = await sqlDatabase.BeginTransactionAsync(cancellationToken).ConfigureAwait(false))
                {
                    ViewTimeline viewTimeline = await targetCoreDatabase.CreateViewTimelineAsync(transaction, sourceTimeline, timeline.TimelineKey, info, cancellationToken).ConfigureAwait(false);
                    // The map entry is added before the change log is built; Add throws if the
                    // same source timeline id appears twice.
                    info.SourceTimelineIdToTargetTimelineMap.Add(sourceTimeline.TimelineId, viewTimeline);

                    Tuple<ChangeLog, EntityKeyItem[]> changeLog = await BuildChangeLogAsync(timeline, transaction, cancellationToken, changeLogLoader.GetActivityCount(sourceTimeline), count, sourceTimeline, idMap);
                    // A null result means there is nothing to index, but the transaction still
                    // commits the view timeline.
                    if (changeLog != null)
                    {
                        using (Log.BeginScope("SaveEntityKeyIndex", null))
                        {
                            ChangeLogIndex index = await changeLogEntityKeyIndexDatabase.SaveAsync(transaction, changeLog.Item1, changeLog.Item2, cancellationToken).ConfigureAwait(false);
                            Log.Info("Timeline {0}: {1} entity keys.", timeline.TimelineKey, index.Count);
                        }
                    }

                    // The timeline is added to the result only after its transaction has
                    // committed.
                    transaction.Commit();
                    loadedTimelines.Add(Tuple.Create(sourceTimeline, timeline, viewTimeline));
                }
            }
            return loadedTimelines.ToArray();
        }
    }

    // the closure LoadTimelinesAsync counts the source activities of each timeline with
    private sealed class TimelineLoaderType
    {
        public MigrationStartupService Owner;
        public CancellationToken Token;

        /// <summary>
        /// Queries the source reader once per timeline, using the token captured when
        /// LoadTimelinesAsync started.
        /// </summary>
        internal int CountActivities(SourceTimeline timeline) => Owner.sourceReader.CountActivities(timeline.TimelineId, Token);
    }

    // the closure over the activity counts: each timeline's count sizes its part of the progress
    private sealed class ChangeLogLoaderType
    {
        public Dictionary<SourceTimeline, int> TimelineIndexes;

        /// <summary>
        /// The indexer throws for a timeline that was never counted; LoadTimelinesAsync counts
        /// every ordered timeline before using it.
        /// </summary>
        internal int GetActivityCount(SourceTimeline timeline) => TimelineIndexes[timeline];
    }

    private partial struct LoadTimelinesStateMachine
    {
        void IAsyncStateMachine.MoveNext()
        {
            try
            {
                // Blocks on LoadTimelinesAsync, so MoveNext finishes in one call and passes either
                // the result or the exception to the builder.
                Builder.SetResult(Owner.LoadTimelinesAsync(Info, Token).GetAwaiter().GetResult());
            }
            catch (Exception exception)
            {
                Builder.SetException(exception);
            }
        }
    }

    private partial struct BuildChangeLogStateMachine
    {
        void IAsyncStateMachine.MoveNext()
        {
            try
            {
                // Blocks on BuildChangeLogAsync with the stored arguments; any exception goes to
                // the builder rather than out of MoveNext.
                Builder.SetResult(Owner.BuildChangeLogAsync(TargetTimeline, Transaction, Token, ActivityCount, TotalActivityCount, CurrentSourceTimeline, IdMap).GetAwaiter().GetResult());
            }
            catch (Exception exception)
            {
                Builder.SetException(exception);
            }
        }

        void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
        {
            // Hands the boxed state machine to the builder, as the async method builder pattern
            // expects.
            Builder.SetStateMachine(stateMachine);
        }
    }
}
