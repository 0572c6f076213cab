/*
 * Source-type identifier string for timelines of this plug-in.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Plugins.SkypeCalls
{
    public static class SkypeCallsConstants
    {
        public const string TimelineSourceType = "ManicTime/SkypeCalls";
    }
}
