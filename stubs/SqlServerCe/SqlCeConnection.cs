// Stands in for SQL Server Compact's System.Data.SqlServerCe.SqlCeConnection (no Linux build exists): here an .sdf file
// is an SQLite file opened through Microsoft.Data.Sqlite. Only "Data Source" is taken from the SQL CE connection string;
// "Password" is accepted and not checked, other SQL CE keywords are ignored.
using System;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public class SqlCeConnection : SqliteConnection
    {
        public SqlCeConnection(string connectionString)
            : base(Translate(connectionString))
        {
        }

        private static string Translate(string connectionString)
        {
            foreach (string part in (connectionString ?? string.Empty).Split(';'))
            {
                int equals = part.IndexOf('=');
                if (equals < 0)
                    continue;
                string key = part.Substring(0, equals).Trim();
                if (key.Equals("Data Source", StringComparison.OrdinalIgnoreCase))
                {
                    return new SqliteConnectionStringBuilder
                    {
                        DataSource = part.Substring(equals + 1).Trim(),
                        Mode = SqliteOpenMode.ReadWrite,
                        Pooling = false
                    }.ToString();
                }
            }
            throw new ArgumentException("The connection string has no Data Source.", nameof(connectionString));
        }
    }
}
