// Stands in for the maker's Moves plug-in constants (Oblatix.ManicTime.Shared.Plugins.Moves).
namespace Oblatix.ManicTime.Shared.Plugins.Moves
{
    public static class MovesConstants
    {
        public const string TimelineSourceType = "ManicTime/Moves";
    }
}
