/*
 * Gives each test its own throwaway folder under the temp path, holding data and work subfolders,
 * and runs the migrate command there in-process. The order of use is: construct, which seeds the
 * source from the SQL script; optionally ChangeSource; then Start or StartOnSample; then read
 * ExitCode, Output or Query; and finally Dispose, which deletes the whole folder. MigratedSample
 * wraps one such run as a collection fixture, and ConsoleCollection binds that fixture to the test
 * classes and runs them one at a time.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using ManicTime.Client.Win.Migrator.Commands.Migrate;
using Microsoft.Data.Sqlite;
using Xunit;

namespace ManicTime.Client.Win.Migrator.Tests
{
    // Starts the program the way Program.Main does, on a data directory made from stubs/sample-database.sql.
    public sealed class MigratorRun : IDisposable
    {
        public MigratorRun(bool withSampleDatabase = true)
        {
            // The "N" format gives 32 hex digits without hyphens, so each instance gets a fresh
            // root that no other instance shares.
            this.Root = Path.Combine(Path.GetTempPath(), "mt-migrator-" + Guid.NewGuid().ToString("N"));
            this.DataDirectory = Path.Combine(this.Root, "data");
            this.WorkDirectory = Path.Combine(this.Root, "work");
            // Only the data folder is created. The work folder is left for the program, and
            // StartTests checks that it stays absent after an option error.
            Directory.CreateDirectory(this.DataDirectory);
            // Passing false leaves the data folder empty, for tests of a missing source.
            if (withSampleDatabase)
                this.ChangeSource(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "sample-database.sql")));
        }

        public string Root { get; }

        // Changes the source database before a run.
        public MigratorRun ChangeSource(string sql)
        {
            // Opening a path that does not exist creates a new SQLite file, which is how the
            // constructor makes the source. Pooling=False releases the file when the connection is
            // disposed, so it can later be moved or deleted.
            using var connection = new SqliteConnection($"Data Source={this.SourcePath};Pooling=False");
            connection.Open();
            using var command = connection.CreateCommand();
            command.CommandText = sql;
            command.ExecuteNonQuery();
            // Returning this lets a test chain construction, ChangeSource and a Start call.
            return this;
        }

        public string DataDirectory { get; }

        public string WorkDirectory { get; }

        /// <summary>
        /// Only StartOnSample changes this value, and SourcePath follows it.
        /// </summary>
        public string SourceFileName { get; private set; } = "ManicTime.sdf";

        public string SourcePath => Path.Combine(this.DataDirectory, this.SourceFileName);

        public string TargetPath => Path.Combine(this.DataDirectory, "ManicTimeCore.db");

        public int ExitCode { get; private set; }

        public string Output { get; private set; }

        /// <summary>
        /// Points both Console.Out and Console.Error at one StringWriter, so both streams end up
        /// interleaved in Output. Because these writers are process-wide, parallel runs would mix
        /// their text. The finally block restores the original writers even if RunAsync throws.
        /// </summary>
        public MigratorRun Start(CancellationToken cancellationToken, params string[] args)
        {
            TextWriter output = Console.Out, error = Console.Error;
            var text = new StringWriter();
            Console.SetOut(text);
            Console.SetError(text);
            try
            {
                var watch = Stopwatch.StartNew();
                // The command gets a clock delegate over this stopwatch and is awaited with
                // .Result, so a failure surfaces as an AggregateException. In that case ExitCode
                // and Output keep their earlier values.
                this.ExitCode = new MigrateCommand(() => watch.Elapsed, cancellationToken).RunAsync(args).Result;
            }
            finally
            {
                Console.SetOut(output);
                Console.SetError(error);
            }

            this.Output = text.ToString();
            return this;
        }

        public MigratorRun Start(params string[] args) => this.Start(CancellationToken.None, args);

        // A named source is the sample under another file name than the default.
        public MigratorRun StartOnSample(bool keepSource = true)
        {
            if (!keepSource)
                return this.Start("--data-directory", this.DataDirectory, "--database-directory", this.WorkDirectory);
            // The default path must be read before SourceFileName changes, because SourcePath is
            // computed from it. For example, data/ManicTime.sdf is moved to data/Old
            // ManicTime.sdf.
            string defaultPath = this.SourcePath;
            this.SourceFileName = "Old ManicTime.sdf";
            File.Move(defaultPath, this.SourcePath);
            return this.Start("--data-directory", this.DataDirectory, "--database-directory", this.WorkDirectory, "--source-file-name", this.SourceFileName);
        }

        // Rows of a query on the migrated database, each row as its column values.
        public List<object[]> Query(string sql)
        {
            var rows = new List<object[]>();
            // Mode=ReadOnly means no query can alter the migrated file. A query with no rows
            // returns an empty list.
            using var connection = new SqliteConnection($"Data Source={this.TargetPath};Mode=ReadOnly;Pooling=False");
            connection.Open();
            using var command = connection.CreateCommand();
            command.CommandText = sql;
            using var reader = command.ExecuteReader();
            while (reader.Read())
            {
                var values = new object[reader.FieldCount];
                // GetValues fills the array in column order, with DBNull for SQL nulls.
                reader.GetValues(values);
                rows.Add(values);
            }

            return rows;
        }

        public void Dispose()
        {
            // Clearing the pools releases any connection still holding a file open, so the
            // recursive delete can remove the database files.
            SqliteConnection.ClearAllPools();
            if (Directory.Exists(this.Root))
                Directory.Delete(this.Root, true);
        }
    }

    // One migration of the sample database, shared by the job tests that read what it leaves.
    public sealed class MigratedSample : IDisposable
    {
        public MigratedSample()
        {
            // The migration runs once, when xUnit creates the fixture, and all test classes in the
            // collection share its result.
            this.Run = new MigratorRun().StartOnSample();
        }

        public MigratorRun Run { get; }

        public void Dispose() => this.Run.Dispose();
    }

    /// <summary>
    /// DisableParallelization keeps this collection from running at the same time as any other
    /// collection.
    /// </summary>
    [CollectionDefinition(Name, DisableParallelization = true)]
    public class ConsoleCollection : ICollectionFixture<MigratedSample>
    {
        public const string Name = "Program runs";
    }
}
