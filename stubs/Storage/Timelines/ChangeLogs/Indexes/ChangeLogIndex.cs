// Stands in for the maker's change-log index result (Shared.Storage.Timelines.ChangeLogs.Indexes).
namespace Shared.Storage.Timelines.ChangeLogs.Indexes
{
    public sealed class ChangeLogIndex
    {
        public ChangeLogIndex(int count)
        {
            Count = count;
        }

        public int Count { get; }
    }
}
