/*
 * Pairs a set of tags with notes; the array is stored as passed, so later changes to it by the
 * caller show through Tags.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.ActiveTag
{
    public class TagNoteCombination
    {
        public string[] Tags { get; }

        public string Notes { get; }

        public TagNoteCombination(string[] tags, string notes)
        {
            Tags = tags;
            Notes = notes;
        }
    }
}
