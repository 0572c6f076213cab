/*
 * Maps a source Google calendar timeline's text data to target properties refreshTime and
 * fromDate, and also supplies a new view timeline key.
 */
using System.Collections.Generic;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.GoogleCalendar;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Plugins.GoogleCalendar
{
    public static class GoogleCalendarHelper
    {
        public static bool MigrateTargetValues(string textData, out string viewTimelineKey, out Dictionary<string, object> properties)
        {
            var sourceTimelineGoogleCalendar = GoogleCalendarTextData.Deserialize(textData);

            // The key comes from CalendarsString, so the caller's own key for this timeline is
            // replaced.
            viewTimelineKey = sourceTimelineGoogleCalendar.CalendarsString;
            var propertiesLocal = new Dictionary<string, object>();
            propertiesLocal.Add("refreshTime", sourceTimelineGoogleCalendar.RefreshTime);
            propertiesLocal.Add("fromDate", sourceTimelineGoogleCalendar.FromDate);

            properties = propertiesLocal;
            return true;
        }
    }
}
