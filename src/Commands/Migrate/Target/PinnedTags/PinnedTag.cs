/*
 * Target-side pinned tag: a set of tags with notes, built by PinnedTagReader.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.PinnedTags
{
    public class PinnedTag
    {
        public string[] Tags { get; set; }
        public string Notes { get; set; }
    }
}
