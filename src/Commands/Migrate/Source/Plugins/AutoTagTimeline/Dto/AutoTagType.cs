/*
 * Two enums with explicit integer values, so reordering members would not change their numbers.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.AutoTagTimeline.Dto
{
    public enum AutoTagType
    {
        Regular = 0,
        Absorb = 1,
        Append = 2,
    }

    public enum ApplyTo
    {
        All = 0,
        Selected = 1,
        NotSelected = 2,
    }
}
