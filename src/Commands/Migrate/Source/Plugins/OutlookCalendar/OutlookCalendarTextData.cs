/*
 * Names the Outlook calendar source type and reads a timeline's JSON text data into a refresh time
 * and an optional start date; null or empty text gives defaults instead of null.
 */
using System;
using Newtonsoft.Json;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.OutlookCalendar
{
    public static class OutlookCalendarConstants
    {
        public const string TimelineSourceType = "ManicTime/OutlookCalendar";
    }

    // an Outlook calendar timeline's text data: its settings as JSON
    public class OutlookCalendarTextData
    {
        public int RefreshTime { get; set; }
        public DateTime? FromDate { get; set; }

        public static OutlookCalendarTextData Deserialize(string textData) =>
            JsonConvert.DeserializeObject<OutlookCalendarTextData>(textData ?? string.Empty) ?? new OutlookCalendarTextData();
    }
}
