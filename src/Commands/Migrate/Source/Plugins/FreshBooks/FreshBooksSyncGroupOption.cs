/*
 * Three grouping options with explicit integer values counting up from zero.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.FreshBooks
{
    public enum FreshBooksSyncGroupOption
    {
        DayTagNote = 0,
        DayTagCombinedNotes = 1,
        DayTagWithoutNotes = 2,
    }
}
