// Stands in for the maker's time sheet enums (Oblatix.ManicTime.Shared.TimeSheet); the source JSON stores them as numbers.
namespace Oblatix.ManicTime.Shared.TimeSheet
{
    public enum TotalType
    {
        None,
        Day,
        Week,
        Month,
        Year
    }

    public enum RoundingOption
    {
        Nearest,
        Up,
        Down
    }
}
