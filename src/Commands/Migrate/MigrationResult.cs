/*
 * Keeps one process-wide migration success flag in a static settable property.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate
{
    public static class MigrationResult
    {
        public static bool IsSuccessful { get; set; }
    }
}
