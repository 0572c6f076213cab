/*
 * Holds two tag-and-note combinations for pomodoro, one for work periods and one for breaks,
 * stored together as one document.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.ActiveTag
{
    public class LastPomodoroTag
    {
        public TagNoteCombination WorkTag { get; set; }

        public TagNoteCombination BreakTag { get; set; }

        public LastPomodoroTag(TagNoteCombination workTag, TagNoteCombination breakTag)
        {
            this.WorkTag = workTag;
            this.BreakTag = breakTag;
        }
    }
}
