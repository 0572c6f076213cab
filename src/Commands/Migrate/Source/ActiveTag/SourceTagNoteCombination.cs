/*
 * Tags plus notes as read from the source; the implicit conversion to TagNoteCombination gives
 * null for null and otherwise passes both values on.
 */
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.ActiveTag;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.ActiveTag
{
    public class SourceTagNoteCombination
    {
        public string[] Tags { get; set; }

        public string Notes { get; set; }

        public static implicit operator TagNoteCombination(SourceTagNoteCombination source) => source == null ? null : new TagNoteCombination(source.Tags, source.Notes);
    }
}
