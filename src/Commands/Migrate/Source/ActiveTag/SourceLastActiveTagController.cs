using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.ActiveTag;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.ActiveTag
{
    public class SourceLastActiveTagController
    {
        // The controller (Stopwatch, Timer, Pomodoro) that set the active tag last.
        public string ActiveController { get; set; }

        /// <summary>
        /// A null source converts to null. Otherwise only ActiveController is carried over.
        /// </summary>
        public static implicit operator LastActiveTagController(SourceLastActiveTagController source) => source == null ? null : new LastActiveTagController(source.ActiveController);
    }
}
