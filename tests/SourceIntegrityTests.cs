/*
 * Starts from the sample source, breaks a link between its rows with one SQL change, then runs the
 * migration with a named source. Some breaks only drop data and print a notice, while the run
 * still exits with 0. Others stop the run with exit code 1 and leave no target file.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace ManicTime.Client.Win.Migrator.Tests
{
    // How the timeline migration meets a source database whose rows don't hold together.
    [Collection(ConsoleCollection.Name)]
    public class SourceIntegrityTests
    {
        [Fact]
        public void ActivityOfAMissingGroupIsLeftOutAndTheRunGoesOn()
        {
            // ChangeSource must come before StartOnSample, because StartOnSample renames the
            // source file.
            using var run = new MigratorRun().ChangeSource("DELETE FROM [Group] WHERE [Id] = 7").StartOnSample();

            Assert.Equal(0, run.ExitCode);
            Assert.Contains("Missing group snapshot ids: 7.", run.Output);
            // Collects every table whose name ends in "Content", reads each Content value cast to
            // text, and joins them all. This lets one substring check cover every such table.
            string contents = string.Concat(run.Query("SELECT name FROM sqlite_master WHERE name LIKE '%_Content'")
                .SelectMany(table => run.Query($"SELECT CAST(Content AS TEXT) FROM [{table[0]}]")).Select(row => (string)row[0]));
            Assert.Contains("Migrator - Visual Studio", contents);
            // One window title is expected to survive and another to be missing from all content
            // tables.
            Assert.DoesNotContain("Inbox - Outlook", contents);
        }

        [Fact]
        public void TimelineThatGetsNoViewTimelineGetsNoTargetTimeline()
        {
            // Adds a fifth timeline row. The counts of 4 below show that it adds neither a
            // Timeline document nor a Changes table.
            using var run = new MigratorRun().ChangeSource("INSERT INTO [TimeLine] ([Id], [TypeName], [DisplayName], [DisplayOrder], [GenericTypeName], [SourceTypeName], [SourceAddress], [UpdateInterval]) "
                + "VALUES (5, 'ManicTime/Tags', 'Team tags', 5, 'ManicTime/Tags', 'ManicTime/Server', '9:team:Team tags', 0)").StartOnSample();

            Assert.Equal(0, run.ExitCode);
            Assert.Contains("Timeline Team tags (ManicTime/Server) is not migrated.", run.Output);
            Assert.Equal(4, run.Query("SELECT Id FROM Documents WHERE Name = 'Timeline'").Count);
            Assert.Equal(4, run.Query("SELECT name FROM sqlite_master WHERE name LIKE '%_Changes'").Count);
        }

        [Theory]
        [InlineData("DELETE FROM [Folder] WHERE [Id] = 2", "the document folders are missing from the source database: ManicTime/File.")]
        [InlineData("DELETE FROM [Group] WHERE [Id] = 2", "the computer usage groups are missing from the source database: ManicTime/Away.")]
        public void DocumentOrComputerUsageTimelineWithoutItsFoldersOrGroupsFailsTheRun(string change, string error)
        {
            using var run = new MigratorRun().ChangeSource(change).StartOnSample();

            // Exit code 1 and no target file mean the run stops without leaving a partial target
            // behind.
            Assert.Equal(1, run.ExitCode);
            Assert.Contains(error, run.Output);
            Assert.False(File.Exists(run.TargetPath));
        }
    }
}
