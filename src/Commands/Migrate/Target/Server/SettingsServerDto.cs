/*
 * Describes one server connection in the migrated settings, including its credentials, sync
 * options, extra request headers and shared timelines. The approve-tags choice is stored as text
 * and converted with ApproveServerTagsTypeMap.
 */
using System.Collections.Generic;
using Oblatix.ManicTime.Shared;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Server;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Server
{
  public class SettingsServerDto
  {
    /// <summary>
    /// This is a two-way map between stored text and the enum, so a value can be looked up by text
    /// and text by value. For example, "Yes" maps to AllowWrite and "No" maps to ReadOnly.
    /// </summary>
    public static readonly BiDictionary<string, ApproveServerTagsType> ApproveServerTagsTypeMap = 
      new BiDictionary<string, ApproveServerTagsType> 
      { { "Default", ApproveServerTagsType.Default }, 
        { "Yes", ApproveServerTagsType.AllowWrite },
        { "No", ApproveServerTagsType.ReadOnly }
      };

    public string Id { get; set; }
    public string Url { get; set; }
    public string Username { get; set; }
    public string Password { get; set; }
    public string AccessToken { get; set; }
    public int? SyncInterval { get; set; }
    public bool IsSyncPaused { get; set; }
    public string ApproveTagsType { get; set; }
    public KeyValuePair<string, string>[] DefaultRequestHeaders { get; set; }
    public SettingsServerTimelineDto[] Timelines { get; set; }
  }
}
