/*
 * Each instance holds the time entry ids for one project on one day, keyed by an Index string of
 * the form "date:projectId". CreateIndex and CreateNew build that key, and GetDate and
 * GetProjectId split it back apart on the colon.
 */
using System;
using System.Globalization;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.TagSource.FreshBooks
{
    public class FreshBooksDailyTimeEntryPerProjectDocument
    {
        public string[] PluginOwnedTimeEntryIds { get; set; }
        public string Index { get; set; }

        public DateTime GetDate()
        {
            // The date part must hold no colon. The invariant "d" format used by CreateIndex gives
            // "MM/dd/yyyy", so this holds for keys it builds.
            string date = Index.Split(':')[0];

            return DateTime.Parse(date, CultureInfo.InvariantCulture);
        }

        public int GetProjectId()
        {
            // int.Parse throws if the project part is not an integer, even though CreateIndex
            // accepts any string.
            return int.Parse(Index.Split(':')[1]);
        }

        public static string CreateIndex(string projectId, DateTime date)
        {
            // Example: March 5, 2020 with projectId "42" gives "03/05/2020:42".
            return $"{date.ToString("d", CultureInfo.InvariantCulture)}:{projectId}";
        }

        public static FreshBooksDailyTimeEntryPerProjectDocument CreateNew(string projectId, DateTime date)
        {
            return new FreshBooksDailyTimeEntryPerProjectDocument
            {
                PluginOwnedTimeEntryIds = new string[0],
                Index = CreateIndex(projectId, date)
            };
        }
    }
}
