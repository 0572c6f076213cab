/*
 * Names the Exchange calendar source type and reads a timeline's JSON text data into an
 * ExchangeCalendarDto wrapped in ExchangeCalendarTextData.
 */
using System;
using Newtonsoft.Json;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.ExchangeCalendar
{
    public static class ExchangeCalendarConstants
    {
        public const string TimelineSourceType = "ManicTime/ExchangeCalendar";
    }
}

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Plugins.ExchangeCalendar.Dto
{
    public class ExchangeCalendarDto
    {
        public int RefreshTime { get; set; }
        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }
        public string CalendarName { get; set; }
    }

    // an Exchange calendar timeline's text data: its settings as JSON
    public class ExchangeCalendarTextData
    {
        /// <summary>
        /// Only settable inside the class; after Deserialize it is never null, since null or empty
        /// text falls back to a new DTO with zero refresh time and no dates or name.
        /// </summary>
        public ExchangeCalendarDto Dto { get; private set; }

        public static ExchangeCalendarTextData Deserialize(string textData) =>
            new ExchangeCalendarTextData { Dto = JsonConvert.DeserializeObject<ExchangeCalendarDto>(textData ?? string.Empty) ?? new ExchangeCalendarDto() };
    }
}
