/*
 * Wraps the source's pinned-tag array; ToSourcePinnedTags returns that same array, or an empty one
 * when it is null.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.PinnedTags
{
    public class SourcePinnedTagsDocument
    {
        public SourcePinnedTag[] PinnedTags { get; set; }

        public SourcePinnedTag[] ToSourcePinnedTags() => PinnedTags ?? new SourcePinnedTag[0];
    }
}
