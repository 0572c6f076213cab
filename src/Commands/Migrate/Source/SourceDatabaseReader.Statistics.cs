/*
 * Reads three statistics-related tables from the source SQLite database and turns each row into a
 * typed record for migration. Each method is a lazy iterator that opens its own connection, runs
 * one query and maps the columns by position. Cancellation is checked before the connection opens
 * and again before each row. Two of the readers also wrap the whole read in a logging or
 * diagnostic scope.
 */
using System.Collections.Generic;
using System.Threading;

using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.RecentSearch;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Statistics;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Timesheets;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Server;

using Shared.Storage.Sqlite;


namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source {
    public partial class SourceDatabaseReader {
        public IEnumerable<SourceDbGroupStatisticsGroup> ReadGroupStatisticsGroups(CancellationToken cancellationToken) {
            // Because the method uses yield, this check and everything after it only run on the
            // first MoveNext, not when the method is called.
            cancellationToken.ThrowIfCancellationRequested();
            // The connection stays open until enumeration finishes or the enumerator is disposed,
            // so a caller that stops a foreach early still closes it.
            using (var connection = CreateConnection(cancellationToken)) {
                string sql = "SELECT Id, Color, LastUsed, UseCounter, Name, Description, ParentId FROM StatisticsGroups";
                // The row indices below follow the column order of this SELECT, so reordering its
                // columns means changing the mapping too.
                foreach (object[] row in connection.Query(sql)) {
                    // A token cancelled partway through stops the read before the next row is
                    // built, and the using block still disposes the connection.
                    cancellationToken.ThrowIfCancellationRequested();
                    yield return new SourceDbGroupStatisticsGroup {
                        Id = ToInt32(row[0]),
                        Color = ToNullable(row[1], null),
                        LastUsed = ToDateTime(row[2]),
                        UseCounter = ToInt32(row[3]),
                        Name = ToNullable(row[4], null),
                        Description = ToNullable(row[5], null),
                        ParentId = ToNullable(row[6], null)
                    };
                }
            }
        }

        public IEnumerable<SourceDbStatistics> ReadStatistics(CancellationToken cancellationToken) {
            cancellationToken.ThrowIfCancellationRequested();
            // The scope covers the whole enumeration, from the first row until the connection is
            // disposed.
            using (BeginScope(ResourceStrings.GetString(38771), null)) {
                using (var connection = CreateConnection(cancellationToken)) {
                    string sql = ResourceStrings.GetString(38684);
                    foreach (object[] row in connection.Query(sql)) {
                        cancellationToken.ThrowIfCancellationRequested();
                        // The indices 0 through 6 assume the resource query returns its columns in
                        // exactly this order.
                        yield return new SourceDbStatistics {
                            Id = ToInt32(row[0]),
                            Name = ToNullable(row[1], null),
                            StatisticsGroupId = ToInt32(row[2]),
                            LastUsed = ToDateTime(row[3]),
                            Description = ToNullable(row[4], null),
                            UseCounter = ToInt32(row[5]),
                            DisplayOrder = ToInt64(row[6])
                        };
                    }
                }
            }
        }

        public IEnumerable<SourceDbStatisticsGroup> ReadStatisticsGroups(CancellationToken cancellationToken) {
            cancellationToken.ThrowIfCancellationRequested();
            using (BeginScope(ResourceStrings.GetString(38558), null)) {
                using (var connection = CreateConnection(cancellationToken)) {
                    string sql = ResourceStrings.GetString(38563);
                    foreach (object[] row in connection.Query(sql)) {
                        cancellationToken.ThrowIfCancellationRequested();
                        // The eight positional reads depend on the column order of the query
                        // loaded above.
                        yield return new SourceDbStatisticsGroup {
                            Id = ToInt32(row[0]),
                            Name = ToNullable(row[1], null),
                            StatisticsId = ToInt32(row[2]),
                            GroupId = ToInt32(row[3]),
                            TimelineId = ToInt64(row[4]),
                            Position = ToInt32(row[5]),
                            Kind = ToInt32(row[6]),
                            Value = ToInt64(row[7])
                        };
                    }
                }
            }
        }
    }
}
