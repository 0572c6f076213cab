// Stands in for the maker's timelines (Shared.Storage.Timelines): a timeline of an environment, with a change log of
// its schema. Creating one stores its change log (a ChangeLogDto document whose key is the timeline id), creates the
// change log's tables and stores the timeline document.
using System;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Oblatix.ManicTime.Shared.SystemInformation;
using Shared.Storage.Databases;
using Shared.Storage.Databases.Sql.Timelines;
using Shared.Storage.Databases.Sql.Timelines.Dto;
using Shared.Storage.DocumentDb;
using Shared.Storage.Sqlite.DocumentDb;
using Shared.Storage.Timelines.ChangeLogs;
using Shared.Storage.Timelines.ChangeLogs.Schema;

namespace Shared.Storage.Timelines
{
    public class Timeline
    {
        public Timeline(string id, string timelineKey, ChangeLogSchema schema, string environmentId)
        {
            Id = id;
            TimelineKey = timelineKey;
            Schema = schema;
            EnvironmentId = environmentId;
        }

        // also the key of the timeline's change log
        public string Id { get; }

        public string TimelineKey { get; }

        [JsonIgnore]
        public ChangeLogSchema Schema { get; }

        public string SchemaName => Schema.Name;

        public string EnvironmentId { get; }
    }

    public interface ITimelineService
    {
        Task<Timeline> CreateTimelineAsync(SystemEnvironment environment, string schemaName, string timelineKey, CancellationToken cancellationToken);
    }

    public class TimelineService : ITimelineService
    {
        private readonly SqlDocumentDatabase documentDatabase;
        private readonly SqliteDocumentDatabaseProvider provider;

        public TimelineService(SqlDocumentDatabase documentDatabase, SqliteDocumentDatabaseProvider provider)
        {
            this.documentDatabase = documentDatabase;
            this.provider = provider;
            documentDatabase.Configure(DocumentConfiguration.Create<ChangeLogDto>()
                .WithIdentifier(changeLog => changeLog.Key, key => key)
                .WithUpdater((changeLog, metadata) =>
                {
                    changeLog.Id = metadata.Id;
                    changeLog.CreatedOn = metadata.CreatedOn;
                    return changeLog;
                }));
            documentDatabase.Configure(DocumentConfiguration.Create<Timeline>().WithIdentifier(timeline => timeline.Id, key => key));
        }

        public async Task<Timeline> CreateTimelineAsync(SystemEnvironment environment, string schemaName, string timelineKey, CancellationToken cancellationToken)
        {
            ChangeLogSchema schema = ChangeLogSchemas.Find(schemaName);
            string id = "Timeline_" + Guid.NewGuid().ToString("N");
            var timeline = new Timeline(id, timelineKey, schema, environment.EnvironmentId);
            using (IDatabaseTransaction transaction = provider.BeginTransaction())
            {
                foreach (string sql in ChangeLogTables.GetCreateSql(id))
                    await transaction.ExecuteNonQueryAsync(sql, new DbQueryParameter[0], cancellationToken).ConfigureAwait(false);
                var changeLog = new ChangeLogDto { Key = id, TableName = ChangeLogTables.GetTableName(id), SchemaName = schema.Name };
                await documentDatabase.CreateAsync(transaction, changeLog, cancellationToken).ConfigureAwait(false);
                await documentDatabase.CreateAsync(transaction, timeline, cancellationToken).ConfigureAwait(false);
                transaction.Commit();
            }
            return timeline;
        }
    }
}
