/*
 * Copies the source reader's pinned tags into PinnedTag objects. When GetPinnedTags returns null,
 * the ?. makes Read return null rather than an empty array.
 */
using System.Linq;
using System.Threading;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.PinnedTags
{
    internal static class PinnedTagReader
    {
        public static PinnedTag[] Read(SourceDatabaseReader reader, CancellationToken cancellationToken)
        {
            return reader.GetPinnedTags(cancellationToken)?
                .Select(x => new PinnedTag { Tags = x.Tags, Notes = x.Notes })
                .ToArray();
        }
    }
}
