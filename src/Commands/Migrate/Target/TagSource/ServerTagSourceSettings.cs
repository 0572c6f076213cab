/*
 * Carries one server identifier, given through the constructor and settable afterwards.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.TagSource
{
  public class ServerTagSourceSettings
  {
    public string ServerId { get; set; }

    public ServerTagSourceSettings(string serverId)
    {
      ServerId = serverId;
    }
  }
}
