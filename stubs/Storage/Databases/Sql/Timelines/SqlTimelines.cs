// Stands in for the maker's SQL change-log storage (Shared.Storage.Databases.Sql.Timelines): a change log is kept as a
// ChangeLogDto document plus two tables named after its key: <key>_Changes (LogSequenceId, LogBlockId) and
// <key>_Content (LogBlockId, Content).
using System;
using System.Globalization;
using System.Linq;
using Shared.Storage.Databases;
using Shared.Storage.Databases.Sql.Timelines.Dto;
using Shared.Storage.Timelines.ChangeLogs;

namespace Shared.Storage.Databases.Sql.Timelines
{
    public sealed class SqlChangeLog
    {
        public SqlChangeLog(ChangeLog changeLog, int id)
        {
            ChangeLog = changeLog;
            Id = id;
        }

        public ChangeLog ChangeLog { get; }

        public int Id { get; }

        public ChangeLogDto ToDto() =>
            new ChangeLogDto
            {
                Id = Id.ToString(CultureInfo.InvariantCulture),
                Key = ChangeLog.Key,
                CreatedOn = ChangeLog.CreatedOn,
                TableName = ChangeLog.TableName,
                SchemaName = ChangeLog.SchemaName,
                FirstSequence = ChangeLog.FirstSequence?.Value,
                LastSequence = ChangeLog.LastSequence?.Value,
                Remaining = ChangeLog.Remaining
            };
    }

    public static class SqlChangeLogExtensions
    {
        public static SqlChangeLog ToSqlChangeLog(this ChangeLogDto dto) =>
            dto == null
                ? null
                : new SqlChangeLog(
                    new ChangeLog(dto.Key, dto.TableName, dto.SchemaName, dto.CreatedOn,
                        dto.FirstSequence.HasValue ? new RandomSequence(dto.FirstSequence.Value) : null,
                        dto.LastSequence.HasValue ? new RandomSequence(dto.LastSequence.Value) : null,
                        dto.Remaining),
                    int.Parse(dto.Id, CultureInfo.InvariantCulture));

        public static string GetChangeTableName(this string changeLogKey) => "[" + ChangeLogTables.GetTableName(changeLogKey) + "_Changes]";
    }

    public interface ISqlTimelineDatabaseProvider
    {
        DbTable GetContentTable(string changeLogKey);
    }

    public class SqlTimelineDatabaseProvider : ISqlTimelineDatabaseProvider
    {
        public DbTable GetContentTable(string changeLogKey) => new DbTable(ChangeLogTables.GetTableName(changeLogKey) + "_Content", "LogBlockId", "Content");
    }

    internal static class ChangeLogTables
    {
        // a key becomes a table name by keeping letters, digits and '_' (a key made that way maps to itself)
        public static string GetTableName(string changeLogKey) =>
            new string(changeLogKey.Select(c => char.IsAsciiLetterOrDigit(c) || c == '_' ? c : '_').ToArray());

        public static string[] GetCreateSql(string changeLogKey)
        {
            string table = GetTableName(changeLogKey);
            return new[]
            {
                "CREATE TABLE IF NOT EXISTS [" + table + "_Changes] (LogSequenceId INTEGER NOT NULL, LogBlockId INTEGER NOT NULL)",
                "CREATE TABLE IF NOT EXISTS [" + table + "_Content] (LogBlockId INTEGER PRIMARY KEY, Content BLOB NOT NULL)"
            };
        }
    }
}
