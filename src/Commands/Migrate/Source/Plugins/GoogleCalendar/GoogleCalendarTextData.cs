/*
 * Names the Google calendar source type and reads a timeline's JSON text data; null or empty text
 * yields a new instance with no calendars string, zero refresh time and no start date.
 */
using System;
using Newtonsoft.Json;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.GoogleCalendar
{
    public static class GoogleCalendarConstants
    {
        public const string TimelineSourceType = "ManicTime/GoogleCalendar";
    }

    // a Google calendar timeline's text data: its settings as JSON
    public class GoogleCalendarTextData
    {
        public string CalendarsString { get; set; }
        public int RefreshTime { get; set; }
        public DateTime? FromDate { get; set; }

        public static GoogleCalendarTextData Deserialize(string textData) =>
            JsonConvert.DeserializeObject<GoogleCalendarTextData>(textData ?? string.Empty) ?? new GoogleCalendarTextData();
    }
}
