/*
 * Registers StatisticsGroupDto with the document database and saves groups through it. The
 * constructor must run before SaveAsync, because it sets up the document name, the identifier and
 * the created and updated times. It also registers an updater that hands storage metadata back to
 * the group through SetMetadata. SaveAsync then picks create or update from the group's id.
 */
using System;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Shared.Storage.DocumentDb;
using Shared.Storage.Sqlite;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Statistics
{
    public class StatisticsDatabase
    {
        private readonly DocumentDatabase documentDatabase;

        public StatisticsDatabase(DocumentDatabase documentDatabase)
        {
            this.documentDatabase = documentDatabase;

            documentDatabase.Configure<StatisticsGroupDto>(
                DocumentConfiguration.Create<StatisticsGroupDto>()
                    .WithName(ResourceStrings.GetString(35204))
                    .WithIdentifier(f => f.StatisticsGroupId)
                    .WithIdentifier(f => f.StatisticsGroupId.ToString(), f => int.Parse(f).ToString())
                    .WithUpdatedUtcTime(f => f.UpdatedUtcTime)
                    .WithCreatedUtcTime(f => f.Timestamp)
                    .WithUpdater((f, m) => f.SetMetadata(
                        int.Parse(m.Id),
                        m.Timestamp,
                        m.UpdatedUtcTime)));
        }

        public async Task<StatisticsGroupDto> SaveAsync(
            StatisticsGroupDto statisticsGroup,
            CancellationToken cancellationToken)
        {
            // A group built with the short StatisticsGroupDto constructor still has id 0, so it is
            // created; any other id, such as 5 from an earlier save, is updated.
            if (statisticsGroup.StatisticsGroupId == default(int))
            {
                return await documentDatabase.CreateAsync(statisticsGroup, cancellationToken).ConfigureAwait(false);
            }
            else
            {
                return await documentDatabase.UpdateAsync(statisticsGroup, cancellationToken).ConfigureAwait(false);
            }
        }
    }
}
