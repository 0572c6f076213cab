/*
 * Streams three sets of allocated statistics rows from a SQL Server Compact database. Each method
 * opens its own connection inside a logging scope, runs a parameterless query taken from the
 * resource strings, and maps each row to a statistics object by column position. Because the
 * methods are iterators, the query runs only while the caller enumerates, and enumeration can be
 * cancelled between rows.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Threading;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Statistics;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source
{
    public partial class SourceDatabaseReader
    {
        /// <summary>
        /// As an iterator, nothing here runs, not even the first cancellation check, until the
        /// caller's first MoveNext. After that, cancellation is checked before the connection opens
        /// and again before each row.
        /// </summary>
        public IEnumerable<SourceDbGroupStatistics> GetAllocatedGroupStatistics(CancellationToken cancelToken)
        {
            cancelToken.ThrowIfCancellationRequested();
            // The scope and connection stay open across every yield. They are released when
            // enumeration ends or when the enumerator is disposed early, which foreach does on
            // break.
            using (IDisposable command = Logger.BeginScope(ResourceStrings.GetString(37950), null))
            using (SqlCeConnection connection = OpenConnection(cancelToken))
            {
                string sql = ResourceStrings.GetString(38134);
                // The query takes no parameters. An empty result produces an empty sequence.
                foreach (object[] row in CommandBuilder.Create(connection, sql, Array.Empty<KeyValuePair<string, object>>()))
                {
                    cancelToken.ThrowIfCancellationRequested();
                    SourceDbGroupStatistics statistics = new SourceDbGroupStatistics();
                    // Columns are read by index, so this mapping depends on the query's select
                    // order. Reordering the query's columns would misassign fields without any
                    // error.
                    statistics.GroupId = ValueConverter.ToInt32(row[0]);
                    statistics.Key = NullableConverter.AsString(row[1], null);
                    yield return statistics;
                }
            }
        }

        public IEnumerable<SourceDbTopStatistics> GetAllocatedTopStatistics(CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            using (IDisposable disposable = Logger.BeginScope(ResourceStrings.GetString(37950), null))
            using (SqlCeConnection connection = OpenConnection(cancellationToken))
            {
                string sql = ResourceStrings.GetString(37952);
                foreach (object[] row in CommandBuilder.Create(connection, sql, Array.Empty<KeyValuePair<string, object>>()))
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    SourceDbTopStatistics statistics = new SourceDbTopStatistics();
                    statistics.TimelineId = ValueConverter.ToInt32(row[0]);
                    statistics.QueryType = ValueConverter.ToInt32(row[1]);
                    statistics.Key = NullableConverter.AsString(row[2], null);
                    // MaxCount is read as a 64-bit value, while the other numeric fields here are
                    // 32-bit.
                    statistics.MaxCount = LongValueReader.ToInt64(row[3]);
                    yield return statistics;
                }
            }
        }

        public IEnumerable<SourceDbGroupStatisticsGroup> GetAllocatedGroupStatisticsGroups(CancellationToken cancelToken)
        {
            cancelToken.ThrowIfCancellationRequested();
            using (IDisposable disposable = Logger.BeginScope(ResourceStrings.GetString(38911), null))
            using (SqlCeConnection connection = OpenConnection(cancelToken))
            {
                string sql = ResourceStrings.GetString(38809);
                foreach (object[] row in CommandBuilder.Create(connection, sql, Array.Empty<KeyValuePair<string, object>>()))
                {
                    cancelToken.ThrowIfCancellationRequested();
                    SourceDbGroupStatisticsGroup group = new SourceDbGroupStatisticsGroup();
                    group.Id = ValueConverter.ToInt32(row[0]);
                    group.UseCounter = ValueConverter.ToInt32(row[1]);
                    // StartTime and EndTime are read as 64-bit values from columns 2 and 3, in
                    // that order.
                    group.StartTime = LongValueReader.ToInt64(row[2]);
                    group.EndTime = LongValueReader.ToInt64(row[3]);
                    yield return group;
                }
            }
        }
    }
}
