/*
 * Source form of the last stopwatch tags and notes; the implicit conversion to LastStopwatchTag
 * maps null to null and otherwise passes both values to its constructor.
 */
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.ActiveTag;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.ActiveTag
{
    public class SourceLastStopwatchTag
    {
        public string[] Tags { get; set; }

        public string Notes { get; set; }

        public static implicit operator LastStopwatchTag(SourceLastStopwatchTag source) => source == null ? null : new LastStopwatchTag(source.Tags, source.Notes);
    }
}
