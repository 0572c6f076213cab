// Proxies the obfuscator put in place of real calls; each member hands on to the call it stands for.
using System;

// source reader
internal static partial class SingletonHolder177
{
    public static IDisposable dui(string name, object data) => Oblatix.ManicTime.Shared.Logging.Log.BeginScope(name, data);
    public static IDisposable Create(string name, object data) => Oblatix.ManicTime.Shared.Logging.Log.BeginScope(name, data);
    public static IDisposable BeginScope(string name, object data) => Oblatix.ManicTime.Shared.Logging.Log.BeginScope(name, data);
}
internal static partial class SingletonHolder132
{
    public static Newtonsoft.Json.JsonSerializerSettings dqw() => GetSerializerSettings();
    public static Newtonsoft.Json.JsonSerializerSettings GetSettings() => GetSerializerSettings();
    public static Newtonsoft.Json.JsonSerializerSettings GetSerializerSettings() => Newtonsoft.Json.JsonConvert.DefaultSettings?.Invoke() ?? new Newtonsoft.Json.JsonSerializerSettings();
}
internal static partial class SingletonHolder042 { public static string djy(object value) => NullableConverter.AsString(value, null); }
internal static partial class SingletonHolder117 { public static void dps(ref System.Threading.CancellationToken token) => token.ThrowIfCancellationRequested(); }
internal static partial class SingletonHolder123 { public static void dqe(IDisposable disposable) => disposable.Dispose(); }
internal static partial class SingletonHolder115 { public static Exception dpo() => new NotSupportedException(); }
internal static partial class SingletonHolder113 { public static int dpk() => Environment.CurrentManagedThreadId; }
internal static partial class SingletonHolder219 { public static bool dxo(System.Collections.IEnumerator enumerator) => enumerator.MoveNext(); }
internal static partial class ValueConverter { public static int gpj(object value) => ToInt32(value); }
internal static partial class NullableConverter { public static string gpl(object value, string defaultValue) => AsString(value, defaultValue); }
internal static partial class LongValueReader { public static long grt(object value) => ToInt64(value); }
internal static partial class DateConverter { public static DateTime? grv(object value) => ValueConverter.ToNullableDateTime(value); }
internal static partial class CommandBuilder
{
    public static System.Collections.Generic.IEnumerable<object[]> gpd(System.Data.SqlServerCe.SqlCeConnection connection, string sql, System.Collections.Generic.KeyValuePair<string, object>[] parameters) => Create(connection, sql, parameters);
}
internal static partial class QueryExecutor { public static System.Collections.Generic.IEnumerator<object[]> gpf(System.Collections.Generic.IEnumerable<object[]> rows) => GetRows(rows); }
internal static partial class RowReader { public static object[] gph(System.Collections.Generic.IEnumerator<object[]> rows) => rows.Current; }
internal static partial class ConnectionFactory
{
    public static System.Data.SqlServerCe.SqlCeConnection gmz(ManicTime.Client.Win.Migrator.Commands.Migrate.Source.SourceDatabaseReader reader, System.Threading.CancellationToken token) => Open(reader, token);
}
internal static partial class InstanceHolder49 { public static void gyx(ManicTime.Client.Win.Migrator.Commands.Migrate.Source.TagSource.SourceTagSourceInstanceDocument document, int id) => document.Id = id; }
internal static partial class InstanceHolder55 { public static void gzj(ManicTime.Client.Win.Migrator.Commands.Migrate.Source.TagSource.SourceTagSourceInstanceCacheDocument document, int id) => document.Id = id; }
internal static partial class InstanceHolder61 { public static ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Server.SourceServer gzv() => new ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Server.SourceServer(); }
internal static partial class InstanceHolder62 { public static void gzx(ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Server.SourceServer server, int value) => server.Id = value; }
internal static partial class InstanceHolder63 { public static void gzz(ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Server.SourceServer server, string value) => server.Url = value; }
internal static partial class InstanceHolder64 { public static void hab(ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Server.SourceServer server, string value) => server.Username = value; }
internal static partial class InstanceHolder65 { public static void had(ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Server.SourceServer server, string value) => server.Password = value; }
internal static partial class InstanceHolder66 { public static void haf(ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Server.SourceServer server, DateTime? value) => server.LastSyncTime = value; }
internal static partial class InstanceHolder67 { public static void hah(ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Server.SourceServer server, ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Server.ApproveServerTagsType value) => server.ApproveTagsType = value; }
internal static partial class InstanceHolder90 { public static void Set(ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.FreshBooks.SourceFreshBooksDailyTimeEntryPerProjectDocument document, string value) => document.Date = value; }
internal static partial class InstanceHolder91 { public static void Set(ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.FreshBooks.SourceFreshBooksDailyTimeEntryPerProjectDocument document, string value) => document.ProjectId = value; }
internal static partial class bam { public static ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Statistics.SourceDbGroupStatistics gtx() => new ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Statistics.SourceDbGroupStatistics(); }
internal static partial class ban { public static void gtz(ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Statistics.SourceDbGroupStatistics statistics, int value) => statistics.GroupId = value; }
internal static partial class bao { public static void gub(ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Statistics.SourceDbGroupStatistics statistics, string value) => statistics.Key = value; }
internal static partial class bau { public static ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Statistics.SourceDbTopStatistics gun() => new ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Statistics.SourceDbTopStatistics(); }
internal static partial class bav { public static void gup(ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Statistics.SourceDbTopStatistics statistics, int value) => statistics.TimelineId = value; }
internal static partial class baw { public static void gur(ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Statistics.SourceDbTopStatistics statistics, int value) => statistics.QueryType = value; }
internal static partial class bax { public static void gut(ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Statistics.SourceDbTopStatistics statistics, string value) => statistics.Key = value; }
internal static partial class bay { public static void guv(ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Statistics.SourceDbTopStatistics statistics, long value) => statistics.MaxCount = value; }
internal static partial class InstanceHolder02 { public static ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Statistics.SourceDbGroupStatisticsGroup gvh() => new ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Statistics.SourceDbGroupStatisticsGroup(); }
internal static partial class InstanceHolder03 { public static void gvj(ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Statistics.SourceDbGroupStatisticsGroup group, int value) => group.Id = value; }
internal static partial class InstanceHolder04 { public static void gvl(ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Statistics.SourceDbGroupStatisticsGroup group, int value) => group.UseCounter = value; }
internal static partial class InstanceHolder05 { public static void gvn(ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Statistics.SourceDbGroupStatisticsGroup group, long value) => group.StartTime = value; }
internal static partial class InstanceHolder06 { public static void gvp(ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Statistics.SourceDbGroupStatisticsGroup group, long value) => group.EndTime = value; }

// migration service
internal static partial class SingletonHolder021 { public static Oblatix.ManicTime.Shared.DynamicSettings dii(Oblatix.ManicTime.Shared.DynamicSettings settings, string key, object value) => settings.Add(key, value); }
internal static partial class SingletonHolder047 { public static bool dki(string value, string other) => ManicTime.Shared.StringExtensions.IsEqual(value, other); }
internal static partial class SingletonHolder063 { public static Exception dlo(string message) => new InvalidOperationException(message); }
internal static partial class SingletonHolder128 { public static void dqo(Action<long> callback, long value) => callback(value); }
internal static partial class SingletonHolder199 { public static int? dwa(ManicTime.Client.Win.Migrator.Commands.Migrate.Source.SourceDatabaseReader reader, string sequenceName, System.Threading.CancellationToken token) => reader.GetSequenceValue(sequenceName, token); }
internal static partial class SingletonHolder200 { public static bool dwc(ref int? value) => value.HasValue; }
internal static partial class SingletonHolder202 { public static int dwg(ref int? value) => value.Value; }
internal static partial class SingletonHolder203
{
    public static Tuple<int?, ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Server.SettingsServerDto[]> dwi(ManicTime.Client.Win.Migrator.Commands.Migrate.Source.SourceDatabaseReader reader, ImportSink sink, ManicTime.Client.Win.Migrator.Commands.Migrate.MigrationInfo migrationInfo, System.Threading.CancellationToken token) => ServerMigration.MigrateServers(reader, sink, migrationInfo, token);
}
internal static partial class SingletonHolder205 { public static void dwm(ManicTime.Client.Win.Migrator.Commands.Migrate.MigrationInfo migrationInfo, int? primarySourceServerId) => migrationInfo.SetPrimaryServer(primarySourceServerId); }
internal static partial class SingletonHolder207 { public static string dwq(Shared.Storage.Timelines.ChangeLogs.Schema.ChangeLogSchema schema) => schema.Name; }
internal static partial class SingletonHolder208 { public static string dws(string name) => name.ToString(); }
internal static partial class SingletonHolder209 { public static bool dwu(string value, string other) => value == other; }
internal static partial class SingletonHolder211 { public static string dwy(string key) => ManicTime.Client.Win.Migrator.Commands.Migrate.Source.DocumentFolderKeys.GetKeyHashFromKey(key); }
internal static partial class SingletonHolder212
{
    public static System.Collections.Generic.IEnumerable<ManicTime.Client.Win.Migrator.Commands.Migrate.Source.SourceFolder> dxa(ManicTime.Client.Win.Migrator.Commands.Migrate.Source.SourceDatabaseReader reader, string[] folderKeys, System.Threading.CancellationToken token) => reader.GetFolders(folderKeys, token);
}
internal static partial class SingletonHolder217 { public static int dxk(ManicTime.Client.Win.Migrator.Commands.Migrate.Source.SourceFolder folder) => folder.FolderId; }
internal static partial class SingletonHolder222 { public static string dxu(string key) => ManicTime.Client.Win.Migrator.Commands.Migrate.Source.ComputerUsageKeys.GetKeyHashFromKey(key); }
internal static partial class SingletonHolder223
{
    public static System.Collections.Generic.IEnumerable<ManicTime.Client.Win.Migrator.Commands.Migrate.Source.SourceGroup> dxw(ManicTime.Client.Win.Migrator.Commands.Migrate.Source.SourceDatabaseReader reader, string[] groupKeys, System.Threading.CancellationToken token) => reader.GetGroups(groupKeys, token);
}
internal static partial class SingletonHolder226
{
    public static System.Collections.Generic.IEnumerable<ManicTime.Client.Win.Migrator.Commands.Migrate.Source.SourceFolder> dyc(ManicTime.Client.Win.Migrator.Commands.Migrate.Source.SourceDatabaseReader reader, int[] folderIds, System.Threading.CancellationToken token) => reader.GetFolders(folderIds, token);
}
internal static partial class SingletonHolder229 { public static int dyi(ManicTime.Client.Win.Migrator.Commands.Migrate.Source.SourceGroup group) => group.GroupId; }
internal static partial class SingletonHolder230
{
    public static bool dyk(string timelineTypeName, Shared.Storage.Timelines.ChangeLogs.Schema.ChangeLogSchema schema, int groupId,
        System.Collections.Generic.Dictionary<int, int> folderChangeIds, System.Collections.Generic.Dictionary<int, int> groupChangeIds, System.Collections.Generic.Dictionary<int, string> keysById,
        System.Collections.Generic.Dictionary<int, ManicTime.Client.Win.Migrator.Commands.Migrate.Source.SourceGroup> groupsById, System.Collections.Generic.Dictionary<int, ManicTime.Client.Win.Migrator.Commands.Migrate.Source.SourceFolder> foldersById,
        System.Collections.Generic.List<Shared.Storage.Timelines.ChangeLogs.Change> changes, System.Collections.Generic.Dictionary<string, int> groupChangeIdsByHash, ref Shared.Storage.Timelines.ChangeLogs.RandomSequence sequence, ref int position)
        => MigrationStartupService.TryMigrateGroup(timelineTypeName, schema, groupId, folderChangeIds, groupChangeIds, keysById, groupsById, foldersById, changes, groupChangeIdsByHash, ref sequence, ref position);
}
internal static partial class SingletonHolder233
{
    public static System.Collections.Generic.IEnumerable<ManicTime.Client.Win.Migrator.Commands.Migrate.Source.SourceFolder> dyq(ManicTime.Client.Win.Migrator.Commands.Migrate.Source.SourceDatabaseReader reader, int timelineId, System.Threading.CancellationToken token) => reader.GetFolders(timelineId, token);
}
internal static partial class SingletonHolder240 { public static int? dze(ManicTime.Client.Win.Migrator.Commands.Migrate.Source.SourceActivity activity) => activity.GroupId; }
internal static partial class SingletonHolder241 { public static int? dzg(ManicTime.Client.Win.Migrator.Commands.Migrate.Source.SourceActivity activity) => activity.GroupListId; }
internal static partial class SingletonHolder244 { public static string dzm(string key) => key.Normalize(System.Text.NormalizationForm.FormC); }
internal static partial class SingletonHolder252 { public static System.Collections.Generic.IEnumerable<int> eac(ManicTime.Client.Win.Migrator.Commands.Migrate.Source.SourceGroupList groupList) => groupList.GroupIds; }
internal static partial class SingletonHolder263 { public static int? eay(ManicTime.Client.Win.Migrator.Commands.Migrate.Source.SourceGroup group) => group.FolderId; }
internal static partial class SingletonHolder275 { public static string ebw(Shared.Storage.Timelines.ChangeLogs.Change change) => change.EntityType; }
internal static partial class SingletonHolder302 { public static bool edy(string value, string other) => value != other; }
internal static partial class SingletonHolder313 { public static string eeu(ManicTime.Client.Win.Migrator.Commands.Migrate.Source.SourceTimeline timeline) => timeline.TypeName; }
internal static partial class SingletonHolder319 { public static int efg(Shared.Storage.Pair<int, Shared.Storage.Timelines.ChangeLogs.Change[]> pair) => pair.First; }
internal static partial class SingletonHolder320 { public static Shared.Storage.Timelines.ChangeLogs.Change[] efi(Shared.Storage.Pair<int, Shared.Storage.Timelines.ChangeLogs.Change[]> pair) => pair.Second; }
internal static partial class SingletonHolder321 { public static byte[] efk(Shared.Storage.Serialization.Dtos.ChangeDto[] changes) => System.Text.Encoding.UTF8.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(changes)); }
internal static partial class SingletonHolder322
{
    public static Shared.Storage.Triple<int, Shared.Storage.Timelines.ChangeLogs.Change[], byte[]> efm(int id, Shared.Storage.Timelines.ChangeLogs.Change[] changes, byte[] content) => new Shared.Storage.Triple<int, Shared.Storage.Timelines.ChangeLogs.Change[], byte[]>(id, changes, content);
}
internal static partial class SingletonHolder323 { public static int efo(Shared.Storage.Triple<int, Shared.Storage.Timelines.ChangeLogs.Change[], byte[]> bundle) => bundle.First; }
internal static partial class SingletonHolder324 { public static string efq(ManicTime.Client.Win.Migrator.Commands.Migrate.Source.SourceTimeline timeline) => timeline.SourceTypeName; }
internal static partial class SingletonHolder361 { public static string eim(Shared.Storage.Timelines.ChangeLogs.ChangeLog changeLog) => changeLog.TableName; }
internal static partial class SingletonHolder376
{
    public static void ejq(ref System.Runtime.CompilerServices.AsyncTaskMethodBuilder<Tuple<ManicTime.Client.Win.Migrator.Commands.Migrate.Source.SourceTimeline, Shared.Storage.Timelines.Timeline, ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Core.ViewTimeline>[]> builder, System.Runtime.CompilerServices.IAsyncStateMachine stateMachine) => builder.SetStateMachine(stateMachine);
}
internal static partial class SingletonHolder377 { public static void ejs(System.Collections.Concurrent.ConcurrentQueue<Shared.Storage.Timelines.ChangeLogs.Change> queue, Shared.Storage.Timelines.ChangeLogs.Change change) => queue.Enqueue(change); }
internal static partial class SingletonHolder378 { public static Shared.Storage.Timelines.ChangeLogs.Schema.ChangeLogSchema eju(Shared.Storage.Timelines.Timeline timeline) => timeline.Schema; }
internal static partial class SingletonHolder379
{
    public static Shared.Storage.Timelines.ChangeLogs.Indexes.EntityKey.EntityKeyItem ejw(Shared.Storage.Timelines.ChangeLogs.Change change, Shared.Storage.Timelines.ChangeLogs.Schema.ChangeLogSchema schema) => MigrationStartupService.CreateEntityKey(change, schema);
}
internal static partial class SingletonHolder380
{
    public static void ejy(System.Collections.Generic.List<Shared.Storage.Timelines.ChangeLogs.Indexes.EntityKey.EntityKeyItem> items, Shared.Storage.Timelines.ChangeLogs.Indexes.EntityKey.EntityKeyItem item) => items.Add(item);
}
internal static partial class SingletonHolder381 { public static int eka(Shared.Storage.Databases.Sql.Timelines.SqlChangeLog changeLog) => changeLog.Id; }
internal static partial class SingletonHolder382 { public static Shared.Storage.Timelines.ChangeLogs.ChangeLog ekc(Shared.Storage.Databases.Sql.Timelines.SqlChangeLog changeLog) => changeLog.ChangeLog; }
internal static partial class SingletonHolder383
{
    public static System.Threading.Tasks.Task<Tuple<int, int>> eke(MigrationStartupService owner, Shared.Storage.Databases.IDatabaseTransaction transaction,
        System.Collections.Concurrent.ConcurrentQueue<Shared.Storage.Timelines.ChangeLogs.Change> pendingChanges, int lastChangeLogId, int changeLogId, string tableName, bool flushAll, System.Threading.CancellationToken token)
        => owner.SaveChangesAsync(transaction, pendingChanges, lastChangeLogId, changeLogId, tableName, flushAll, token);
}
internal static partial class SingletonHolder385 { public static int eki(Tuple<int, int> result) => result.Item1; }
internal static partial class SingletonHolder386 { public static int ekk(Tuple<int, int> result) => result.Item2; }
internal static partial class SingletonHolder593 { public static string faj(string key) => key.Trim(); }
internal static partial class SingletonHolder594 { public static string fal(string key) => Uri.EscapeDataString(key); }
internal static partial class SingletonHolder596 { public static int fap(string id) => int.Parse(id, System.Globalization.CultureInfo.InvariantCulture); }
internal static partial class StateCodes { public static int das(int code) => code; }
