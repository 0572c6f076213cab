/*
 * Maps a source Exchange calendar timeline's text data to the target properties refreshTime,
 * fromDate, toDate and calendarName, taken unchanged from the deserialized Dto.
 */
using System.Collections.Generic;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.ExchangeCalendar.Dto;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Plugins.ExchangeCalendar
{
    public static class ExchangeCalendarHelper
    {
        /// <summary>
        /// Returns true whenever it returns; nothing here checks or catches a failure in
        /// Deserialize or a missing Dto.
        /// </summary>
        public static bool MigrateTargetValues(string textData, out Dictionary<string, object> properties)
        {
            var sourceTimelineMailFolder = ExchangeCalendarTextData.Deserialize(textData);
            var propertiesLocal = new Dictionary<string, object>();
            propertiesLocal.Add("refreshTime", sourceTimelineMailFolder.Dto.RefreshTime);
            propertiesLocal.Add("fromDate", sourceTimelineMailFolder.Dto.FromDate);
            propertiesLocal.Add("toDate", sourceTimelineMailFolder.Dto.ToDate);
            propertiesLocal.Add("calendarName", sourceTimelineMailFolder.Dto.CalendarName);

            properties = propertiesLocal;
            return true;
        }
    }
}
