/*
 * Tests that read the database left by the migration and check it job by job. Each test goes
 * through the run that the MigratedSample fixture passes to the constructor and parses the JSON it
 * finds there. That JSON comes from three places: rows of the Documents table (picked by Name),
 * rows of the Settings table, and the content blocks of each change-log table. The tests only read
 * the database, so they do not depend on the order in which they run.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ManicTime.Client.Win.Migrator.Tests
{
    // What one migration of the sample database leaves in ManicTimeCore.db, job by job.
    [Collection(ConsoleCollection.Name)]
    public class JobTests
    {
        /// <summary>
        /// Shared migration result. Every helper below sends its SQL through this object's Query.
        /// </summary>
        private readonly MigratorRun sample;

        public JobTests(MigratedSample migrated)
        {
            this.sample = migrated.Run;
        }

        /// <summary>
        /// Rows are ordered by Id, so array positions such as sources[0] or timesheets[0] follow
        /// the order in which the documents were stored.
        /// </summary>
        private JObject[] Documents(string name) =>
            this.sample.Query($"SELECT Json FROM Documents WHERE Name = '{name}' ORDER BY Id").Select(row => JObject.Parse((string)row[0])).ToArray();

        /// <summary>
        /// Single() makes the test fail if the setting is missing or stored twice. The value is
        /// parsed as a JSON token, so a plain number gives an integer token and an array gives a
        /// JArray.
        /// </summary>
        private JToken Setting(string name) => JToken.Parse((string)this.sample.Query($"SELECT Value FROM Settings WHERE Name = '{name}'").Single()[0]);

        /// <summary>
        /// Finds the one change log of the schema through its ChangeLogDto document. It then reads
        /// that log's table name plus "_Content", block by block in LogBlockId order. Each block is
        /// a JSON array, and Merge with the default settings appends it, so the result holds every
        /// change in block order.
        /// </summary>
        private JArray Changes(string schemaName)
        {
            string table = (string)this.Documents("ChangeLogDto").Single(log => (string)log["SchemaName"] == schemaName)["TableName"];
            var changes = new JArray();
            foreach (object[] block in this.sample.Query($"SELECT CAST(Content AS TEXT) FROM [{table}_Content] ORDER BY LogBlockId"))
                changes.Merge(JArray.Parse((string)block[0]));
            return changes;
        }

        [Fact]
        public void EveryTimelineBecomesAViewTimeline()
        {
            // ToDictionary throws on a repeated SchemaName, so this also checks that each schema
            // has exactly one view timeline. Together with the count of four change logs, it ties
            // each view to one log.
            var views = this.Documents("ViewTimeline").ToDictionary(view => (string)view["SchemaName"], view => (string)view["DisplayName"]);

            Assert.Equal("Computer usage", views["ManicTime/ComputerUsage"]);
            Assert.Equal("Documents", views["ManicTime/Documents"]);
            Assert.Equal("Applications", views["ManicTime/Applications"]);
            Assert.Equal("Auto tags", views["ManicTime/AutoTags"]);
            Assert.Equal(4, this.Documents("ChangeLogDto").Length);
        }

        [Fact]
        public void ActivitiesBecomeChangesAfterTheirFoldersGroupsAndGroupLists()
        {
            JArray changes = this.Changes("ManicTime/Applications");

            // The exact order shows that each activity comes after every folder, group and group
            // list it refers to, even when that group list was created just before it.
            Assert.Equal(new[] { "Folder", "Group", "Activity", "Group", "GroupList", "Activity", "Group", "GroupList", "Activity" }, changes.Select(change => (string)change["EntityType"]));
            JToken devenv = changes.Single(change => (string)change["Values"]["Key"] == "ManicTime/Applications/devenv.exe");
            JToken visualStudio = changes.Single(change => (string)change["Values"]["DisplayName"] == "Migrator - Visual Studio")["Values"];
            // The activity points at its group by the group change's EntityId, not by the group's
            // key.
            Assert.Equal((int)devenv["EntityId"], (int)visualStudio["GroupId"]);
            // The date is compared as JSON text with its quotes trimmed, offset included, not as a
            // parsed date.
            Assert.Equal("2024-01-15T10:00:00+00:00", visualStudio["StartTime"].ToString(Newtonsoft.Json.Formatting.None).Trim('"'));
            Assert.Equal("2024-01-15T12:00:00+00:00", visualStudio["EndTime"].ToString(Newtonsoft.Json.Formatting.None).Trim('"'));
            // The group list is found through the activity's GroupListId. Its GroupIds are entity
            // ids of group changes, 2 and 4 here.
            JToken groupList = changes.Single(change => (int)change["EntityId"] == (int)visualStudio["GroupListId"]);
            Assert.Equal(new[] { 2, 4 }, groupList["Values"]["GroupIds"].Select(id => (int)id));
            // Sorting the sequences must not change their order, so the changes are stored in
            // ascending Sequence order.
            Assert.Equal(changes.Select(change => (long)change["Sequence"]).OrderBy(sequence => sequence), changes.Select(change => (long)change["Sequence"]));
        }

        [Fact]
        public void DocumentAndComputerUsageTimelinesKeepTheirFoldersAndGroups()
        {
            JArray documents = this.Changes("ManicTime/Documents");
            JArray usage = this.Changes("ManicTime/ComputerUsage");

            // Folders keep their source order. The group's FolderId is the folder's entity id, 2
            // here, not its name.
            Assert.Equal(new[] { "Websites", "Files" }, documents.Where(change => (string)change["EntityType"] == "Folder").Select(change => (string)change["Values"]["DisplayName"]));
            JToken report = documents.Single(change => (string)change["Values"]["DisplayName"] == "report.docx" && (string)change["EntityType"] == "Group");
            Assert.Equal(2, (int)report["Values"]["FolderId"]);
            // The four computer-usage states become groups in this order, so the Away activity's
            // GroupId of 2 is the second group.
            Assert.Equal(new[] { "Active", "Away", "SessionLocked", "PowerOff" }, usage.Where(change => (string)change["EntityType"] == "Group").Select(change => (string)change["Values"]["DisplayName"]));
            JToken away = usage.Single(change => (string)change["EntityType"] == "Activity" && (string)change["Values"]["DisplayName"] == "Away")["Values"];
            Assert.Equal(2, (int)away["GroupId"]);
        }

        [Fact]
        public void PluginTimelineKeepsItsSourceAndSettings()
        {
            JObject autoTags = this.Documents("ViewTimeline").Single(view => (string)view["SchemaName"] == "ManicTime/AutoTags");

            // The plugin view keeps its source type, its update interval and its free-form
            // Properties object, here an application list.
            Assert.Equal("ManicTime/AutoTagTimeline", (string)autoTags["SourceType"]);
            Assert.Equal(300, (int)autoTags["UpdateInterval"]);
            Assert.Equal("notepad.exe", (string)autoTags["Properties"]["pausingApplicationList"][0]);
            Assert.Equal(2, this.Changes("ManicTime/AutoTags").Count);
        }

        [Fact]
        public void ServersTagShortcutsPinnedTagsAndSequenceAreSettings()
        {
            JToken server = this.Setting("Server");
            // Single() also checks that exactly one additional server was carried over.
            JToken other = this.Setting("AdditionalServers").Single();

            Assert.Equal("http://localhost:8080/", (string)server["Url"]);
            Assert.Equal("https://manictime.example.com/", (string)other["Url"]);
            // The password is stored protected and only ProtectedStringCodec gives the plain text
            // back. The next line checks that neither plain password appears in any setting value.
            Assert.Equal("local-secret", new ProtectedStringCodec().Unprotect((string)server["Password"]));
            Assert.DoesNotContain(this.sample.Query("SELECT Value FROM Settings"), row => ((string)row[0]).Contains("local-secret") || ((string)row[0]).Contains("company-secret"));
            // Each server keeps only the timeline that belongs to it, with Home holding the new
            // timeline key.
            Assert.Equal(new[] { "t3" }, server["Timelines"].Select(timeline => (string)timeline["Home"]));
            Assert.Equal(new[] { "t1" }, other["Timelines"].Select(timeline => (string)timeline["Home"]));
            Assert.Equal(new[] { "w", "m" }, this.Setting("TagShortcuts").Select(shortcut => (string)shortcut["Key"]));
            Assert.Equal(new[] { "Internal", "Meetings" }, this.Setting("PinnedTags")[1]["Tags"].Select(tag => (string)tag));
            Assert.Equal(4, (int)this.Setting("TagSourceInstanceSequence"));
        }

        [Fact]
        public void TagSourcesAndTheirCombinationListsAreCarriedOver()
        {
            JObject[] sources = this.Documents("TagSourceInstanceDocument");
            JObject[] lists = this.Documents("TagCombinationListDto");

            // the server-tags source of the primary server (1) is kept, that of server 2 is left out
            Assert.Equal(new[] { "FreshBooks", "Server tags", "My tags" }, sources.Select(source => (string)source["Name"]));
            Assert.Equal(new[] { "te-101", "te-102" }, sources[0]["Settings"]["Documents"][0]["PluginOwnedTimeEntryIds"].Select(id => (string)id));
            // Only lists 1 and 3 are present. There is no list 2 in the result.
            Assert.Equal(new[] { 1, 3 }, lists.Select(list => (int)list["TagCombinationListId"]));
            Assert.Equal(new[] { "Website", "Design" }, lists[0]["TagCombinations"][0]["Tags"].Select(tag => (string)tag));
        }

        [Fact]
        public void TimesheetColumnsPointAtTheNewTimelineKeys()
        {
            JObject[] timesheets = this.Documents("Timesheet");

            // Property names are the lower-case field names because Timesheet serializes its
            // private JsonProperty fields.
            Assert.Equal(new[] { "Weekly applications", "Monthly computer usage" }, timesheets.Select(sheet => (string)sheet["title"]));
            // Selected columns are separated by a newline, and each one names a new timeline key
            // after "timelineValue:".
            Assert.Equal("timelineValue:t3/Applications\ntimelineValue:t2", (string)timesheets[0]["selectedColumns"]);
            Assert.Equal("Away", (string)timesheets[0]["excludedLabels"]);
            Assert.True((bool)timesheets[0]["showWorkTime"]);
        }

        [Fact]
        public void StatisticsGroupsKeepTheirStatistics()
        {
            JObject[] groups = this.Documents("StatisticsGroup");

            Assert.Equal(new[] { "Work", "Documents" }, groups.Select(group => (string)group["Name"]));
            Assert.Equal("Top applications", (string)groups[0]["Statistics"][0]["Name"]);
            JToken withoutTop = groups[0]["Statistics"][1];
            // Type, key and name are joined with colons so that one assertion checks all three.
            Assert.Equal("Group:work-groups:Work groups", (string)withoutTop["StatisticsType"] + ":" + (string)withoutTop["Key"] + ":" + (string)withoutTop["Name"]);
            Assert.Equal("ManicTime/Documents", (string)groups[1]["Statistics"].Single()["SchemaName"]);
            Assert.Equal(5, (int)groups[1]["Statistics"].Single()["TopCount"]);
        }

        [Fact]
        public void RecentSearchesPointAtTheNewViewTimelines()
        {
            JToken searches = this.Documents("RecentSearches").Single()["Searches"];

            // Each search is read as its text plus the key of the view timeline it now points at.
            Assert.Equal(new[] { "devenv:t3", "github.com:t2" }, searches.Select(search => (string)search["SearchText"] + ":" + (string)search["TimelineKey"]));
        }

        [Fact]
        public void ActiveTagsAreCarriedOver()
        {
            // Each active-tag document exists exactly once, and the checks look at one field of
            // each.
            Assert.Equal("Stopwatch", (string)this.Documents("LastActiveTagController").Single()["ActiveController"]);
            Assert.Equal("mockups", (string)this.Documents("LastStopwatchTag").Single()["Notes"]);
            Assert.Equal("01:30:00", (string)this.Documents("LastTimerDurations").Single()["DurationList"][1]["Value"]);
            Assert.Equal("Break", (string)this.Documents("LastPomodoroTag").Single()["BreakTag"]["Tags"][0]);
        }

        [Fact]
        public void QuickBooksSettingsAreCarriedOver()
        {
            JObject settings = this.Documents("QuickBooksSettings").Single();

            Assert.Equal("4620816365", (string)settings["RealmId"]);
            Assert.Equal("3", (string)settings["SelectedActivityProjectSourceId"]);
            Assert.Equal("75", (string)settings["CustomerRateValue"]);
            // User name and password are stored in the document as plain text and compared joined
            // by a colon.
            Assert.Equal("qb-user:qb-pass", (string)settings["Username"] + ":" + (string)settings["Password"]);
        }
    }
}
