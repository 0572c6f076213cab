/*
 * Maps a source Outlook calendar timeline's text data to the target properties fromDate and
 * refreshTime, copied unchanged from the deserialized data.
 */
using System.Collections.Generic;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.OutlookCalendar;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Plugins.OutlookCalendar
{
    public static class OutlookCalendarHelper
    {
        /// <summary>
        /// Returns true whenever it returns; nothing here validates the values.
        /// </summary>
        public static bool MigrateTargetValues(string textData, out Dictionary<string, object> properties)
        {
            var sourceTimelineMailFolder = OutlookCalendarTextData.Deserialize(textData);
            var propertiesLocal = new Dictionary<string, object>();
            propertiesLocal.Add("fromDate", sourceTimelineMailFolder.FromDate);
            propertiesLocal.Add("refreshTime", sourceTimelineMailFolder.RefreshTime);

            properties = propertiesLocal;
            return true;
        }
    }
}
