/*
 * Reads timesheets and tag shortcuts from the source database, where each row's first column holds
 * one JSON document that is deserialized into a source model. Both methods are lazy iterators: the
 * log scope, cancellation check and connection all start on first enumeration and stay open until
 * enumeration ends or the enumerator is disposed.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source
{
    using System.Collections.Generic;
    using System.Threading;

    using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.TagShortcuts;
    using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Timesheets;

    using Newtonsoft.Json;

    public partial class SourceDatabaseReader
    {
        public IEnumerable<SourceTimeSheet> ReadTimeSheets(CancellationToken cancellationToken)
        {
            using var scope = Logger.BeginScope(ResourceStrings.GetString(38453), null);
            // The token is checked once, before connecting; the row loop itself does not check it
            // again.
            cancellationToken.ThrowIfCancellationRequested();
            using var connection = ConnectionFactory.Create(this, cancellationToken);
            var query = ResourceStrings.GetString(38464);
            foreach (var row in CommandBuilder.ExecuteQuery(connection, query))
            {
                // Only the first column is read, giving one timesheet per row.
                yield return JsonConvert.DeserializeObject<SourceTimeSheet>(NullableConverter.ToStringOrDefault(row[0], null));
            }
        }

        public IEnumerable<SourceTagShortcut> ReadTagShortcuts(CancellationToken cancellationToken)
        {
            using var scope = Logger.BeginScope(ResourceStrings.GetString(39366), null);
            cancellationToken.ThrowIfCancellationRequested();
            using var connection = ConnectionFactory.Create(this, cancellationToken);
            var query = ResourceStrings.GetString(39302);
            foreach (var row in CommandBuilder.ExecuteQuery(connection, query))
            {
                // Same pattern, yielding one tag shortcut per row.
                yield return JsonConvert.DeserializeObject<SourceTagShortcut>(NullableConverter.ToStringOrDefault(row[0], null));
            }
        }
    }
}
