/*
 * Lazily dequeues up to count items from a plain or concurrent queue, stopping early once it is
 * empty.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace ManicTime.Client.Win.Migrator.Infrastructure
{
    public static class QueueExtensions
    {
        public static IEnumerable<T> DequeueRange<T>(
            this Queue<T> queue,
            int count)
        {
            // Items leave the queue only as the result is enumerated.
            for (int i = 0; queue.Count > 0 && i < count; i++)
            {
                yield return queue.Dequeue();
            }
        }

        public static IEnumerable<T> DequeueRange<T>(
            this ConcurrentQueue<T> queue,
            int count)
        {
            for (int i = 0; i < count; i++)
            {
                // A failed TryDequeue ends the loop instead of throwing.
                var result = queue.TryDequeue(out var item);
                if (!result)
                    break;

                yield return item;
            }
        }
    }
}
