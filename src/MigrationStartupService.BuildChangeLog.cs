/*
 * Builds the target timeline's change log in three stages: group changes, then folder changes,
 * then source activities read in batches of 1000. Each change goes through the context's
 * WriteChange callback into one shared pending queue. After each batch, a background task flushes
 * that queue while the next batch is read, and at most one flush is running at a time. The first
 * and last sequence and the highest change id are carried through all stages; the change log is
 * then updated with them and the result returned.
 */
using Oblatix.ManicTime.Shared.Helpers;
using Oblatix.ManicTime.Shared.Logging;
using Oblatix.ManicTime.Shared.StartupServices;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source;
using Shared.Storage;
using Shared.Storage.Databases;
using Shared.Storage.Databases.Sql.Timelines;
using Shared.Storage.Timelines.ChangeLogs;
using Shared.Storage.Timelines.ChangeLogs.Indexes.EntityKey;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Timeline = Shared.Storage.Timelines.Timeline;

internal partial class MigrationStartupService : IStartupService
{
	/// <summary>
	/// Returns null when activityCount is zero, before any progress step is begun or the change log
	/// is loaded.
	/// </summary>
	private async Task<Tuple<ChangeLog, EntityKeyItem[]>> BuildChangeLogAsync(Timeline targetTimeline, IDatabaseTransaction transaction, CancellationToken token, int activityCount, int totalActivityCount, SourceTimeline sourceTimeline, Dictionary<int, int> idMap)
	{
		ChangeLogWriteContext context = new ChangeLogWriteContext();
		context.Token = token;
		context.Timeline = targetTimeline;
		context.Transaction = transaction;
		context.Owner = this;

		using (PerformanceScope.Start(ResourceStrings.GetString(34771), null))
		{
			Log.Info(ResourceStrings.GetString(34808), context.Timeline.TimelineKey.ToString());
			if (activityCount == 0)
				return null;

			// The step weight is this timeline's share of SourceSizeThresholdPercent, using
			// integer math. For example, with a threshold of 50, 200 of 1000 total activities
			// gives 50*200/1000 = 10.
			context.ProgressCallback = progressReport.BeginStep(activityCount, SourceSizeThresholdPercent * activityCount / totalActivityCount);

			SqlChangeLog sqlLog = await targetCoreDatabase.GetChangeLogAsync(context.Transaction, context.Timeline.Id, context.Token).ConfigureAwait(false);

			context.SqlLog = sqlLog;
			context.LastChangeLogId = 0;
			context.ProcessedCount = 0;
			context.PendingChanges = new System.Collections.Concurrent.ConcurrentQueue<Change>();
			context.EntityKeys = new List<EntityKeyItem>();
			// These maps are filled while group and folder changes are read, then passed to
			// BuildChangeLogs, so activity changes can reuse the translated ids and names.
			Dictionary<int, int> folderIdMap = new Dictionary<int, int>();
			Dictionary<int, int> groupMap = new Dictionary<int, int>();
			Dictionary<int, int> groupListIdMap = new Dictionary<int, int>();
			Dictionary<int, string> nameMap = new Dictionary<int, string>();
			// Keys are matched without regard to case.
			Dictionary<string, int> keyMap = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
			Dictionary<string, int> groupListIdByHash = new Dictionary<string, int>();
			Action<Change> changeCallback = context.WriteChange;

			Change[] groupChanges = ReadChangeLogs(sourceTimeline.TypeName, context.Timeline.Schema, folderIdMap, groupMap, nameMap, keyMap, context.Token);

			Change firstGroupChange = groupChanges.FirstOrDefault();
			RandomSequence firstSequence = firstGroupChange == null ? null : firstGroupChange.Sequence;
			Change lastGroupChange = groupChanges.LastOrDefault();
			RandomSequence lastSequence = lastGroupChange == null ? null : lastGroupChange.Sequence;
			// remaining is the highest change id produced so far, or 0 with no group changes. Each
			// later stage receives it, along with lastSequence, to continue from there.
			int remaining = groupChanges.Any() ? groupChanges.Max(DelegateCache.Instance.GetChangeId) : 0;
			EnumerableHelper.Each(groupChanges, changeCallback);

			Change[] folderChanges = ReadChangeLogsByFolder(sourceTimeline.TypeName, sourceTimeline.Id, folderIdMap, lastSequence, remaining, context.Token);

			// The first sequence comes from the earliest stage that produced any change.
			if (firstSequence == null)
			{
				Change firstFolderChange = folderChanges.FirstOrDefault();
				firstSequence = firstFolderChange == null ? null : firstFolderChange.Sequence;
			}
			Change lastFolderChange = folderChanges.LastOrDefault();
			RandomSequence lastFolderSequence = lastFolderChange == null ? null : lastFolderChange.Sequence;
			// The last sequence advances only when folder changes exist; otherwise the group
			// stage's value is kept.
			lastSequence = lastFolderSequence ?? lastSequence;
			remaining = folderChanges.Any() ? folderChanges.Max(DelegateCache.Instance.GetChangeId) : remaining;
			EnumerableHelper.Each(folderChanges, changeCallback);

			IDisposable readScope = PerformanceScope.Start(ResourceStrings.GetString(34803), null);
			Task flushTask = null;
			try
			{
				foreach (SourceActivity[] batch in EnumerableHelper.Batch(sourceReader.GetActivities(sourceTimeline.Id, context.Token), 1000))
				{
					// The read scope times only the wait for the next batch, so it is closed as
					// soon as a batch arrives.
					readScope.Dispose();
					readScope = null;

					using (PerformanceScope.Start(ResourceStrings.GetString(34561), null))
					{
						Change[] activityChanges = BuildChangeLogs(sourceTimeline.TypeName, context.Timeline.Schema, batch, folderIdMap, groupMap, groupListIdMap, nameMap, keyMap, groupListIdByHash, idMap, lastSequence, remaining, context.Token);
						// First and Last throw on an empty array, so this relies on every
						// non-empty batch yielding at least one change.
						firstSequence = firstSequence ?? activityChanges.First().Sequence;
						lastSequence = activityChanges.Last().Sequence;
						remaining = activityChanges.Max(DelegateCache.Instance.GetChangeId);
						EnumerableHelper.Each(activityChanges, changeCallback);
					}

					using (PerformanceScope.Start(ResourceStrings.GetString(34583), null))
					{
						// Waiting here ensures the previous flush finishes before a new one
						// starts, so only one task drains the queue at a time.
						if (flushTask != null)
							await flushTask.ConfigureAwait(false);
					}

					// The flush runs in the background while the next batch is read and converted.
					flushTask = Task.Run(() => context.WriteChangesAsync(), context.Token);
					readScope = PerformanceScope.Start(ResourceStrings.GetString(34803), null);
				}
			}
			finally
			{
				// readScope is null only if the loop stopped between closing it and restarting it.
				if (readScope != null)
					readScope.Dispose();
			}

			// Waits for the flush of the final batch.
			using (PerformanceScope.Start(ResourceStrings.GetString(34583), null))
			{
				if (flushTask != null)
					await flushTask.ConfigureAwait(false);
			}

			using (PerformanceScope.Start(ResourceStrings.GetString(34780), null))
			{
				// Saves whatever is still queued and keeps the last written change log id.
				Tuple<int, int> saveResult = await SaveChangesAsync(context.Transaction, context.PendingChanges, context.LastChangeLogId, context.SqlLog.Id, context.SqlLog.ChangeLog.TableName, true, context.Token).ConfigureAwait(false);
				context.LastChangeLogId = saveResult.Item1;
			}

			context.ProgressCallback.Invoke(activityCount);

			// Sequences and remaining are written only if any stage produced a change.
			if (firstSequence != null)
			{
				SqlChangeLog updatedLog = new SqlChangeLog(context.SqlLog.ChangeLog.WithSequences(firstSequence, lastSequence, null).WithRemaining(remaining), context.SqlLog.Id);
				sqlLog = await targetCoreDatabase.UpdateChangeLogAsync(context.Transaction, updatedLog, context.Token).ConfigureAwait(false);
				context.SqlLog = sqlLog;
			}

			// The database sequence is set only when change log rows were written.
			if (context.LastChangeLogId > 0)
			{
				await targetCoreDatabase.SetSequenceAsync(context.Transaction, ResourceStrings.GetString(34598) + context.SqlLog.ChangeLog.TableName + ResourceStrings.GetString(34608), context.LastChangeLogId, context.Token).ConfigureAwait(false);
			}

			return Tuple.Create(context.SqlLog.ChangeLog, context.EntityKeys.ToArray());
		}
	}
}
