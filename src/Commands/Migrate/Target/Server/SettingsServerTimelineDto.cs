/*
 * Names one timeline a server shares, by its schema name and home.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Server
{
  public class SettingsServerTimelineDto
  {
    public string SchemaName { get; set; }
    public string Home { get; set; }
  }
}
