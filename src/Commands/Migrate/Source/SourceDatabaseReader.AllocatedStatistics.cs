using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Threading;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Statistics;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source
{
    public partial class SourceDatabaseReader
    {
        public IEnumerable<SourceDbGroupStatistics> GetAllocatedGroupStatistics(CancellationToken cancelToken)
        {
            cancelToken.ThrowIfCancellationRequested();
            using (IDisposable command = SingletonHolder177.dui(ResourceStrings.GetString(37950), null))
            using (SqlCeConnection connection = ConnectionFactory.gmz(this, cancelToken))
            {
                string sql = ResourceStrings.GetString(38134);
                foreach (object[] row in CommandBuilder.gpd(connection, sql, Array.Empty<KeyValuePair<string, object>>()))
                {
                    cancelToken.ThrowIfCancellationRequested();
                    SourceDbGroupStatistics statistics = bam.gtx();
                    ban.gtz(statistics, ValueConverter.gpj(row[0]));
                    bao.gub(statistics, NullableConverter.gpl(row[1], null));
                    yield return statistics;
                }
            }
        }

        public IEnumerable<SourceDbTopStatistics> GetAllocatedTopStatistics(CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            using (IDisposable disposable = SingletonHolder177.dui(ResourceStrings.GetString(37950), null))
            using (SqlCeConnection connection = ConnectionFactory.gmz(this, cancellationToken))
            {
                string sql = ResourceStrings.GetString(37952);
                foreach (object[] row in CommandBuilder.gpd(connection, sql, Array.Empty<KeyValuePair<string, object>>()))
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    SourceDbTopStatistics statistics = bau.gun();
                    bav.gup(statistics, ValueConverter.gpj(row[0]));
                    baw.gur(statistics, ValueConverter.gpj(row[1]));
                    bax.gut(statistics, NullableConverter.gpl(row[2], null));
                    bay.guv(statistics, LongValueReader.grt(row[3]));
                    yield return statistics;
                }
            }
        }

        public IEnumerable<SourceDbGroupStatisticsGroup> GetAllocatedGroupStatisticsGroups(CancellationToken cancelToken)
        {
            cancelToken.ThrowIfCancellationRequested();
            using (IDisposable disposable = SingletonHolder177.dui(ResourceStrings.GetString(38911), null))
            using (SqlCeConnection connection = ConnectionFactory.gmz(this, cancelToken))
            {
                string sql = ResourceStrings.GetString(38809);
                foreach (object[] row in CommandBuilder.gpd(connection, sql, Array.Empty<KeyValuePair<string, object>>()))
                {
                    cancelToken.ThrowIfCancellationRequested();
                    SourceDbGroupStatisticsGroup group = InstanceHolder02.gvh();
                    InstanceHolder03.gvj(group, ValueConverter.gpj(row[0]));
                    InstanceHolder04.gvl(group, ValueConverter.gpj(row[1]));
                    InstanceHolder05.gvn(group, LongValueReader.grt(row[2]));
                    InstanceHolder06.gvp(group, LongValueReader.grt(row[3]));
                    yield return group;
                }
            }
        }
    }
}
