/*
 * Turns raw column values from the source database into .NET types, mapping null and DBNull to
 * zero, null or a default, and reading text with the invariant culture. Several classes are thin
 * wrappers that reach the same query, conversion and logging-scope calls under different names.
 * SqlHelper opens a connection straight from a database file path and reads a whole query result
 * into memory.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source;
using Newtonsoft.Json;
using Oblatix.ManicTime.Shared.Database;

// The source reader's query and value helpers, under the names the reader pieces call them by.

internal static class ValueConverter
{
    /// <summary>
    /// Null and DBNull both give 0, so a missing value looks like a stored zero. Text such as "42"
    /// is parsed invariantly, text that is not a number throws FormatException, and a long beyond
    /// the int range throws OverflowException.
    /// </summary>
    public static int ToInt32(object value) => value == null || value is DBNull ? 0 : Convert.ToInt32(value, CultureInfo.InvariantCulture);

    /// <summary>
    /// Only null and DBNull give null, so an empty string stays empty. Numbers are formatted
    /// invariantly, so 1.5 always gives "1.5".
    /// </summary>
    public static string ToNullableString(object value) => value == null || value is DBNull ? null : Convert.ToString(value, CultureInfo.InvariantCulture);

    public static Uri ToUrl(object value)
    {
        var text = ToNullableString(value);
        // RelativeOrAbsolute lets a value without a scheme, such as "reports/today", become a
        // relative Uri.
        return string.IsNullOrEmpty(text) ? null : new Uri(text, UriKind.RelativeOrAbsolute);
    }

    public static DateTime? ToNullableDateTime(object value)
    {
        if (value == null || value is DBNull)
        {
            return null;
        }

        if (value is DateTime dateTime)
        {
            // A value that is already a DateTime is returned as it is, so its Kind is kept.
            return dateTime;
        }

        // RoundtripKind makes text ending in "Z" come back as UTC, and text with no offset stays
        // Unspecified rather than being shifted to local time. Text that cannot be parsed throws
        // FormatException.
        return DateTime.Parse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
    }
}

internal static class NullableConverter
{
    /// <summary>
    /// The default is used only for null or DBNull. An empty string is kept as it is.
    /// </summary>
    public static string AsString(object value, string defaultValue) => ValueConverter.ToNullableString(value) ?? defaultValue;

    public static string ToStringOrDefault(object value, string defaultValue) => AsString(value, defaultValue);
}

internal static class LongValueReader
{
    /// <summary>
    /// Uses the same null and DBNull rules as ToInt32, but in 64 bits, so large values do not
    /// overflow.
    /// </summary>
    public static long ToInt64(object value) => value == null || value is DBNull ? 0L : Convert.ToInt64(value, CultureInfo.InvariantCulture);
}

internal static class CommandBuilder
{
    public static IEnumerable<object[]> Create(SqlCeConnection connection, string sql, KeyValuePair<string, object>[] parameters) => connection.ExecuteReaderAsEnumerable(sql, parameters);

    public static IEnumerable<object[]> ExecuteQuery(this SqlCeConnection connection, string sql, params KeyValuePair<string, object>[] parameters) => Create(connection, sql, parameters);
}

internal static class SourceConnectionExtensions
{
    public static IEnumerable<object[]> ExecuteFetchReader(this SqlCeConnection connection, string sql, params KeyValuePair<string, object>[] parameters) => CommandBuilder.Create(connection, sql, parameters);

    public static IEnumerable<object[]> Query(this SqlCeConnection connection, string sql, params KeyValuePair<string, object>[] parameters) => CommandBuilder.Create(connection, sql, parameters);
}

internal static class SourceValueExtensions
{
    public static int ConvertToInt(this object value) => ValueConverter.ToInt32(value);

    public static string ConvertToString(this object value) => ValueConverter.ToNullableString(value);

    /// <summary>
    /// Unlike ConvertToInt, a missing value gives null here instead of 0.
    /// </summary>
    public static int? ConvertToNullableInt(this object value) => value == null || value is DBNull ? (int?)null : ValueConverter.ToInt32(value);

    public static long ConvertToLong(this object value) => LongValueReader.ToInt64(value);

    /// <summary>
    /// A missing value gives DateTime.MinValue instead of throwing.
    /// </summary>
    public static DateTime ConvertToDateTime(this object value) => ValueConverter.ToNullableDateTime(value) ?? default(DateTime);
}

internal static class ConnectionFactory
{
    public static SqlCeConnection Open(SourceDatabaseReader reader, CancellationToken cancellationToken) => reader.GetConnection(cancellationToken);

    public static SqlCeConnection Create(SourceDatabaseReader reader, CancellationToken cancellationToken) => Open(reader, cancellationToken);
}

internal static class LogConext
{
    /// <summary>
    /// This, PerformanceLog.Measure and Profiler.Step all open the same logging scope through
    /// Log.BeginScope. They differ only in name, and this one passes no data.
    /// </summary>
    public static IDisposable NewContext(string name) => Oblatix.ManicTime.Shared.Logging.Log.BeginScope(name, null);
}

internal static class PerformanceLog
{
    public static IDisposable Measure(string name, object data) => Oblatix.ManicTime.Shared.Logging.Log.BeginScope(name, data);
}

internal static class Profiler
{
    public static IDisposable Step(string name, object data) => Oblatix.ManicTime.Shared.Logging.Log.BeginScope(name, data);
}

// Names a directory the ODBC way: "odbc:<directory>".
internal static class OdbcPrefix
{
    /// <summary>
    /// Nothing is escaped and no separator is added, so "C:\Data" becomes "odbc:C:\Data".
    /// </summary>
    public static string Construct(string directory) => "odbc:" + directory;
}

// Other ManicTime database files that sit next to the source database.
internal static class Constants
{
    /// <summary>
    /// This is a bare file name, so callers combine it with a directory. The plug-in database sits
    /// one folder down, in Plugins.
    /// </summary>
    public static readonly string ServerDatabase = "ManicTimeServer.sdf";

    public static readonly string PluginDatabaseFreshBooks = Path.Combine("Plugins", "FreshBooks.sdf");
}

internal static class SqlHelper
{
    public static SqlCeConnection CreateConnectionForDatabaseFile(string databaseFile, CancellationToken cancellationToken)
    {
        // Cancellation is checked only before opening, and opening itself cannot be cancelled. The
        // caller owns the open connection and must dispose it.
        cancellationToken.ThrowIfCancellationRequested();
        var connection = new SqlCeConnection($"Data Source={databaseFile};Persist Security Info=False;");
        connection.Open();
        return connection;
    }

    public static SqlQueryResult ExecuteReader(SqlCeConnection connection, string sql, CancellationToken cancellationToken)
    {
        cancellationToken.ThrowIfCancellationRequested();
        // ToArray reads every row before returning, so the query cannot be cancelled once it has
        // started.
        return new SqlQueryResult(connection.ExecuteReaderAsEnumerable(sql).ToArray());
    }
}

/// <summary>
/// Keeps the row arrays exactly as given, without copying them. Each row holds the column values in
/// query order.
/// </summary>
internal sealed class SqlQueryResult
{
    public SqlQueryResult(object[][] rows)
    {
        Rows = rows;
    }

    public object[][] Rows { get; }
}
