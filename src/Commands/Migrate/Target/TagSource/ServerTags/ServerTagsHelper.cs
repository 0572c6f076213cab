/*
 * Migrates a server tag source document, but only for the primary source server. A document for
 * any other server yields null.
 */
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.TagSource;
using Newtonsoft.Json;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.TagSource.ServerTags
{
    public static class ServerTagsHelper
    {
        public static SourceTagSourceInstanceDocument MigrateDocument(SourceTagSourceInstanceDocument document, MigrationInfo migrationInfo)
        {
            SourceServerTagSourceSettings settings = (SourceServerTagSourceSettings)JsonConvert.DeserializeObject(document.Settings, typeof(SourceServerTagSourceSettings));

            // Callers must handle null, which means the document belongs to another server.
            if (migrationInfo.PrimarySourceServerId != settings.ServerId)
                return null;

            // No source setting is carried over. The target settings are built from an empty
            // string and then serialized.
            ServerTagSourceSettings targetSettings = new ServerTagSourceSettings(string.Empty);

            document.Settings = JsonConvert.SerializeObject(targetSettings, new JsonSerializerSettings());

            return document;
        }
    }
}
