// Stands in for the maker's database helpers (Oblatix.ManicTime.Shared.Database): run SQL over any DbConnection
// (here the SQLite-backed SqlCeConnection). Parameter names get '@' when it is missing; NULL comes back as DBNull.Value
// in rows and as default(T) from ExecuteScalar (ChangeType, which settings and change values convert with too).
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;

namespace Oblatix.ManicTime.Shared.Database
{
    public static class DatabaseExtensions
    {
        public static T ExecuteScalar<T>(this DbConnection connection, string sql, params KeyValuePair<string, object>[] parameters)
        {
            using (DbCommand command = CreateCommand(connection, sql, parameters))
            {
                return ChangeType<T>(command.ExecuteScalar());
            }
        }

        internal static T ChangeType<T>(object value)
        {
            if (value == null || value is DBNull)
                return default(T);
            if (value is T typed)
                return typed;
            Type target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            return (T)Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }

        public static IDataReader ExecuteReader(this DbConnection connection, string sql, params KeyValuePair<string, object>[] parameters)
        {
            // the command stays with the reader; closing the connection releases both
            return CreateCommand(connection, sql, parameters).ExecuteReader();
        }

        public static IEnumerable<object[]> ExecuteReaderAsEnumerable(this DbConnection connection, string sql, params KeyValuePair<string, object>[] parameters)
        {
            using (DbCommand command = CreateCommand(connection, sql, parameters))
            using (DbDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    var row = new object[reader.FieldCount];
                    reader.GetValues(row);
                    yield return row;
                }
            }
        }

        private static DbCommand CreateCommand(DbConnection connection, string sql, KeyValuePair<string, object>[] parameters)
        {
            DbCommand command = connection.CreateCommand();
            command.CommandText = sql;
            foreach (var pair in parameters ?? Array.Empty<KeyValuePair<string, object>>())
            {
                DbParameter parameter = command.CreateParameter();
                parameter.ParameterName = pair.Key.StartsWith("@", StringComparison.Ordinal) ? pair.Key : "@" + pair.Key;
                parameter.Value = pair.Value ?? DBNull.Value;
                command.Parameters.Add(parameter);
            }
            return command;
        }
    }
}
