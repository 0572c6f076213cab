/*
 * Turns the source database's servers into target server settings and picks one of them as the
 * selected server. Servers, server documents and timeline shares are all read first. Each server
 * is then joined with its document and shared timelines and built by CreateServerSettings. Its
 * source id is mapped to the new settings id in migrationInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ManicTime.Client.Win.Migrator.Commands.Migrate;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Server;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Server;

internal static partial class ServerMigration
{
  private const string TimelineKeyPrefix = "t";

  public static Tuple<int?, SettingsServerDto[]> MigrateServers(SourceDatabaseReader reader, 
    ImportSink target,
    MigrationInfo migrationInfo,
    CancellationToken token)
  {
    SourceServer[] servers = reader.ReadServers(token).ToArray();

    SourceServerDocument[] documents = reader.GetServerDocuments(token).ToArray();

    SourceTimelineShare[] shares = reader.GetTimelineShares(token).ToArray();

    IEnumerable<SourceTimeline> timelines = reader.GetTimelines(token);

    // With no servers, the result is a null selected id and an empty settings array.
    if (!servers.Any())
    {
      return new Tuple<int?, SettingsServerDto[]>(null, new SettingsServerDto[0]);
    }

    // The first Client-type server is preferred, then the first active one, then the first server
    // in order. For example, if only the third server is Client-type, it wins over an active first
    // server.
    var selectedServer =
      servers.FirstOrDefault(s => s.Type == ServerType.Client) ??
      servers.FirstOrDefault(s => s.IsActive) ??
      servers.First();

    SettingsServerDto[] serversAndConfiguration =
      servers
              .Select(
                s =>
            {
              SourceServerDocument document =
                      documents.FirstOrDefault(d => d.ServerId == s.Id);
              var timelinesForServer = shares
                                        .Where(t => t.ServerId == s.Id)
                                        .Select(t => timelines.Single(tm=>tm.TimelineId == t.TimelineId)).ToArray();

              SettingsServerDto configuration = CreateServerSettings(
                s,
                document,
                timelinesForServer,
                s == selectedServer,
                target);
              migrationInfo.SourceServerIdToTargetServerIdMap.Add(s.Id, configuration.Id);
              return configuration;
                                }).ToArray();


    // Item1 is the selected server's source id, not the id of the target settings.
    return new Tuple<int?, SettingsServerDto[]> (selectedServer.Id, serversAndConfiguration);
  }
}
