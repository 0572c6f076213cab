/*
 * Gives Skype call timelines the fixed target schema name ManicTime.Skype and always reports
 * success.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Plugins.SkypeCalls
{
    public static class SkypeCallsHelper
    {
        public static bool MigrateTargetValues(out string schemaName)
        {
            schemaName = "ManicTime.Skype";
            return true;
        }
    }
}
