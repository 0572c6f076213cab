/*
 * Builds the settings record for one source server: a fresh random id, the server's address and
 * user name, the password and the document's API key protected through the import target (null
 * when empty or when there is no document), sync paused unless the server was selected, and one
 * entry per timeline whose home is TimelineKeyPrefix followed by its id.
 */
using System;
using System.Linq;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Server;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Server;

internal static partial class ServerMigration
{
  private static SettingsServerDto CreateServerSettings(SourceServer server,
    SourceServerDocument document,
    SourceTimeline[] timelines,
    bool isSelected,
    ImportSink target)
  {
    string approveTagsType;
    SettingsServerDto.ApproveServerTagsTypeMap.TryGetBySecond(server.ApproveTagsType, out approveTagsType);

    return new SettingsServerDto
    {
      Id = Guid.NewGuid().ToString(),
      Url = server.Url,
      Username = server.Username,
      Password = string.IsNullOrEmpty(server.Password) ? null : target.Protect(server.Password),
      AccessToken = string.IsNullOrEmpty(document?.ApiKey) ? null : target.Protect(document.ApiKey),
      IsSyncPaused = !isSelected,
      ApproveTagsType = approveTagsType,
      Timelines = timelines
        .Select(t => new SettingsServerTimelineDto { SchemaName = t.TypeName, Home = TimelineKeyPrefix + t.TimelineId })
        .ToArray()
    };
  }
}
