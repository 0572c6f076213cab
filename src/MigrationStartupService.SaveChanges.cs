using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ManicTime.Client.Win.Migrator.Infrastructure;
using Shared.Storage;
using Shared.Storage.Databases;
using Shared.Storage.Timelines.ChangeLogs;

internal partial class MigrationStartupService
{
	// changes are written to a change log's content table in blocks of this many
	private const int ChangeBlockSize = 500;

	// Writes the pending changes as content blocks (one content row and one change row each) and returns the id of the
	// last block written and the number of activity changes written. Without flushAll a last, partial block stays queued.
	internal async Task<Tuple<int, int>> SaveChangesAsync(IDatabaseTransaction transaction, ConcurrentQueue<Change> pendingChanges, int lastChangeLogId, int changeLogId, string tableName, bool flushAll, CancellationToken cancellationToken)
	{
		int processedCount = 0;
		// Full blocks are always written, and a partial block only with flushAll. With 1,234
		// queued, two blocks of 500 are written and 234 stay queued; with flushAll, a third block
		// of 234 follows.
		while (pendingChanges.Count >= ChangeBlockSize || flushAll && !pendingChanges.IsEmpty)
		{
			cancellationToken.ThrowIfCancellationRequested();
			Change[] block = pendingChanges.DequeueRange(ChangeBlockSize).ToArray();
			// The block is offered lastChangeLogId + 1, and the id actually used is read back from
			// the bundle.
			Triple<int, Change[], byte[]> bundle = DelegateCache.Instance.ToChangeDtoBundle(new Pair<int, Change[]>(lastChangeLogId + 1, block));
			lastChangeLogId = DelegateCache.Instance.GetChangeBundleId(bundle);

			await targetCoreDatabase.CreateContentRowAsync(transaction, tableName, lastChangeLogId, bundle.Third, cancellationToken).ConfigureAwait(false);
			// The change row records the id of the block's last change.
			await targetCoreDatabase.CreateChangeRowAsync(transaction, tableName, block[block.Length - 1].Id, lastChangeLogId, cancellationToken).ConfigureAwait(false);
			// Only activity changes count toward the returned total.
			processedCount += block.Count(DelegateCache.Instance.IsActivityChange);
		}
		return Tuple.Create(lastChangeLogId, processedCount);
	}
}
