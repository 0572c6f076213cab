/*
 * Checks what one migration leaves behind: the exit code, the console text, the files in the data
 * directory and rows in the new database. Most checks read the single run that the collection
 * fixture makes once and hands to the constructor. The other tests each build their own
 * MigratorRun, dispose it through using, and must not touch that shared run.
 */
using System.IO;
using System.Threading;
using Xunit;

namespace ManicTime.Client.Win.Migrator.Tests
{
    /// <summary>
    /// Joining this collection makes xUnit inject the shared MigratedSample. It also keeps these
    /// tests from running alongside the other console-capturing classes.
    /// </summary>
    [Collection(ConsoleCollection.Name)]
    public class MigrationRunTests
    {
        private readonly MigratorRun sample;

        /// <summary>
        /// Every test instance receives the same run, so tests here may only read from it.
        /// </summary>
        public MigrationRunTests(MigratedSample migrated)
        {
            this.sample = migrated.Run;
        }

        [Fact]
        public void RunLandsTheTargetAndKeepsANamedSource()
        {
            // The shared run came from StartOnSample with keepSource true, so its source was
            // renamed and passed by --source-file-name. This test expects that source to survive.
            Assert.Equal(0, this.sample.ExitCode);
            Assert.True(File.Exists(this.sample.TargetPath));
            Assert.True(File.Exists(this.sample.SourcePath));
            Assert.Contains("Verifying and copying the source database...", this.sample.Output);
            Assert.Contains("100 %", this.sample.Output);
            Assert.Contains("Migration completed.", this.sample.Output);
            Assert.Contains("Elapsed time: ", this.sample.Output);
        }

        [Fact]
        public void SourceDatabaseSettingsAreSaved()
        {
            var rows = this.sample.Query("SELECT Value FROM Settings WHERE Name = 'SourceDatabaseConnectionString'");

            Assert.Equal(@"Data Source=C:\Users\me\AppData\Local\Finkit\ManicTime\ManicTime.sdf;Persist Security Info=False;", Assert.Single(rows)[0]);
        }

        [Fact]
        public void RunWithTheDefaultSourceNameRemovesTheSource()
        {
            // With keepSource false no --source-file-name is passed, and the default-named source
            // is expected to be deleted.
            using var run = new MigratorRun().StartOnSample(keepSource: false);

            Assert.Equal(0, run.ExitCode);
            Assert.True(File.Exists(run.TargetPath));
            Assert.False(File.Exists(run.SourcePath));
            Assert.Contains("Removing the source database...", run.Output);
        }

        [Fact]
        public void RepeatedRunReplacesTheEarlierTarget()
        {
            using var run = new MigratorRun();
            // Plain text sits at the target path before the run. Query later opens that path as
            // SQLite, so a successful count proves the run replaced the file.
            File.WriteAllText(run.TargetPath, "an earlier migration");
            run.StartOnSample();

            Assert.Equal(0, run.ExitCode);
            Assert.DoesNotContain("ERROR", run.Output);
            Assert.Equal(4, run.Query("SELECT Id FROM Documents WHERE Name = 'ViewTimeline'").Count);
        }

        [Fact]
        public void CancelledRunCopiesNothing()
        {
            using var run = new MigratorRun();
            // The token is already cancelled when the command starts. The test expects a non-zero
            // exit, no target file, and the source left in place.
            run.Start(new CancellationToken(true), "--data-directory", run.DataDirectory, "--database-directory", run.WorkDirectory);

            Assert.NotEqual(0, run.ExitCode);
            Assert.False(File.Exists(run.TargetPath));
            Assert.True(File.Exists(run.SourcePath));
        }
    }
}
