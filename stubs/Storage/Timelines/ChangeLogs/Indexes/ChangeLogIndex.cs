// Stands in for the maker's change-log index result (Shared.Storage.Timelines.ChangeLogs.Indexes).
namespace Shared.Storage.Timelines.ChangeLogs.Indexes
{
    public sealed class ChangeLogIndex
    {
        public ChangeLogIndex(string changeLogKey, int count)
        {
            ChangeLogKey = changeLogKey;
            Count = count;
        }

        public string ChangeLogKey { get; }

        public int Count { get; }
    }
}
