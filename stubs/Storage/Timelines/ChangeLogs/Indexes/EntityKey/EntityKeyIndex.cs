// Stands in for the maker's change-log entity-key index (Shared.Storage.Timelines.ChangeLogs.Indexes.EntityKey): per
// change log, which change created the entity of a given type and key; rows of the table EntityKeyIndex.
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Shared.Storage.Databases;
using Shared.Storage.Timelines.ChangeLogs;

namespace Shared.Storage.Timelines.ChangeLogs.Indexes.EntityKey
{
    public sealed class EntityKeyItem
    {
        public EntityKeyItem(string entityType, string key, int entityId, int changeId)
        {
            EntityType = entityType;
            Key = key;
            EntityId = entityId;
            ChangeId = changeId;
        }

        public string EntityType { get; }

        public string Key { get; }

        public int EntityId { get; }

        public int ChangeId { get; }
    }

    public static class EntityKeysHelper
    {
        public static string CreateEntityKeyString(string value) => value?.Trim().ToLowerInvariant();
    }

    public interface IChangeLogEntityKeyIndexDatabase
    {
        Task<ChangeLogIndex> SaveAsync(IDatabaseTransaction transaction, ChangeLog changeLog, EntityKeyItem[] entityKeys, CancellationToken cancellationToken);
    }

    public class ChangeLogEntityKeyIndexDatabase : IChangeLogEntityKeyIndexDatabase
    {
        public async Task<ChangeLogIndex> SaveAsync(IDatabaseTransaction transaction, ChangeLog changeLog, EntityKeyItem[] entityKeys, CancellationToken cancellationToken)
        {
            EntityKeyItem[] items = entityKeys.Where(item => item != null).ToArray();
            foreach (EntityKeyItem item in items)
            {
                await transaction.ExecuteNonQueryAsync(
                    "INSERT INTO EntityKeyIndex (ChangeLogKey, EntityType, Key, EntityId, ChangeId) VALUES (@ChangeLogKey, @EntityType, @Key, @EntityId, @ChangeId)",
                    new[]
                    {
                        DbQueryParameter.Create("ChangeLogKey", changeLog.Key),
                        DbQueryParameter.Create("EntityType", item.EntityType),
                        DbQueryParameter.Create("Key", item.Key),
                        DbQueryParameter.Create("EntityId", item.EntityId),
                        DbQueryParameter.Create("ChangeId", item.ChangeId)
                    },
                    cancellationToken).ConfigureAwait(false);
            }
            return new ChangeLogIndex(items.Length);
        }
    }
}
