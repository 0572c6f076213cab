/*
 * Runs the command without the sample source and checks how bad options or a missing source end
 * the run. In every case it expects exit code 1, a named message, and no output files.
 */
using System.IO;
using ManicTime.Client.Win.Migrator.CommandLineParsing;
using Xunit;

namespace ManicTime.Client.Win.Migrator.Tests
{
    [Collection(ConsoleCollection.Name)]
    public class StartTests
    {
        [Fact]
        public void WithoutOptionsPrintsHowToCallAndFails()
        {
            // With no arguments at all, both required-option messages and the usage text are
            // expected.
            using var run = new MigratorRun(false).Start();

            Assert.Equal(1, run.ExitCode);
            Assert.Contains("The data directory is missing.", run.Output);
            Assert.Contains("The database directory is missing.", run.Output);
            Assert.Contains(CommandLineParserResult.Usage, run.Output);
        }

        [Fact]
        public void UnknownOptionOrMissingValueIsNamed()
        {
            using var run = new MigratorRun(false);
            // The trailing --password has no value, so it is reported in the same way as the
            // unknown --colour.
            run.Start("--data-directory", run.DataDirectory, "--database-directory", run.WorkDirectory, "--colour", "red", "--password");

            Assert.Equal(1, run.ExitCode);
            Assert.Contains("Unknown option or missing value: --colour", run.Output);
            Assert.Contains("Unknown option or missing value: --password", run.Output);
            // The work folder staying absent shows that option errors stop the run before anything
            // is created.
            Assert.False(Directory.Exists(run.WorkDirectory));
        }

        [Fact]
        public void MissingSourceDatabaseIsReported()
        {
            using var run = new MigratorRun(false);
            run.Start("--data-directory", run.DataDirectory, "--database-directory", run.WorkDirectory);

            Assert.Equal(1, run.ExitCode);
            Assert.Contains("Target ManicTime database does not exist on " + run.SourcePath + ".", run.Output);
            // Splitting the output on newlines and using Assert.Single with this predicate
            // requires exactly one line containing "ERROR". That line must be the startup-service
            // message.
            Assert.Contains("ERROR Startup service MigrateConfigurationStartupService returned Error.", Assert.Single(run.Output.Split('\n'), line => line.Contains("ERROR")));
            Assert.False(File.Exists(run.TargetPath));
        }
    }
}
