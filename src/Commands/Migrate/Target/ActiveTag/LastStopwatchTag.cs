/*
 * Stopwatch tag document that only passes its tags and notes to TagNoteCombination.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.ActiveTag
{
    public class LastStopwatchTag : TagNoteCombination
    {
        public LastStopwatchTag(string[] tags, string notes)
            : base(tags, notes)
        {
        }
    }
}
