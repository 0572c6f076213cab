/*
 * Kind of a source server; SourceServer.Type picks it from the Url.
 */
namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Server
{
    public enum ServerType
    {
        Server = 0,
        Client = 1,
    }
}
