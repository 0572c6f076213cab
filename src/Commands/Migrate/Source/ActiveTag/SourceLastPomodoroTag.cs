/*
 * Source form of the last pomodoro tags; converting it to LastPomodoroTag turns null into null and
 * otherwise passes the work and break tags on.
 */
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.ActiveTag;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.ActiveTag
{
    public class SourceLastPomodoroTag
    {
        public SourceTagNoteCombination WorkTag { get; set; }

        public SourceTagNoteCombination BreakTag { get; set; }

        public static implicit operator LastPomodoroTag(SourceLastPomodoroTag source) => source == null ? null : new LastPomodoroTag(source.WorkTag, source.BreakTag);
    }
}
