/*
 * Provides stateless date and time helpers: choosing the earlier or later of two times, building
 * an offset from paired local and UTC readings, writing and reading ISO text, rendering
 * invariant-culture strings, and snapping dates to the start of a week, month or year. The ISO
 * pattern is shared by the formatter and both parsers, which try it before falling back to a
 * general parse.
 */
namespace ManicTime.Client.Win.Migrator.Infrastructure
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    public static class DateTimeHelper
    {
        /// <summary>
        /// The F digits drop trailing zero fractions, and K writes the offset, or Z for a UTC
        /// DateTime.
        /// </summary>
        private const string IsoFormat = "yyyy'-'MM'-'dd'T'HH':'mm':'ss.FFFFFFFK";

        public static DateTime GetMinTime(DateTime time1, DateTime time2)
        {
            return time1 < time2 ? time1 : time2;
        }

        public static DateTime GetMaxTime(DateTime time1, DateTime time2)
        {
            return time1 > time2 ? time1 : time2;
        }

        public static DateTimeOffset CreateDateTimeOffset(DateTime localTime, DateTime utcTime)
        {
            // The offset is local minus UTC; local 14:00 with UTC 12:00 gives +02:00. The
            // constructor throws unless the difference is whole minutes within fourteen hours.
            return new DateTimeOffset(localTime, localTime - utcTime);
        }

        public static string FormatIso8601(this DateTimeOffset time)
        {
            return time.ToString(IsoFormat, CultureInfo.InvariantCulture);
        }

        public static string ToSqlString(this DateTime time)
        {
            return ((DateTime?)time).ToSqlString();
        }

        public static string ToSqlString(this DateTime? time)
        {
            if (!time.HasValue)
                throw new InvalidOperationException("Time is null");
            // A bare {0} under the invariant culture gives the general form, month/day/year with
            // 24-hour time and no fractional seconds.
            return string.Format(CultureInfo.InvariantCulture, "{0}", time.Value);
        }

        public static string ToSqlString(this DateTimeOffset time)
        {
            return ((DateTimeOffset?)time).ToSqlString();
        }

        public static string ToSqlString(this DateTimeOffset? time)
        {
            if (!time.HasValue)
                throw new InvalidOperationException("Time is null");
            return string.Format(CultureInfo.InvariantCulture, "{0}", time.Value);
        }

        public static DateTime ParseJsonDateTime(this string time)
        {
            DateTime result;
            // Both attempts treat text without an offset as local and return the time converted to
            // UTC; the fallback throws when the text cannot be parsed.
            if (!DateTime.TryParseExact(time, IsoFormat, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal | DateTimeStyles.AdjustToUniversal, out result))
                return DateTime.Parse(time, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal | DateTimeStyles.AdjustToUniversal);
            return result;
        }
        public static DateTimeOffset ParseJsonDateTimeOffset(this string time)
        {
            DateTimeOffset result;
            if (!DateTimeOffset.TryParseExact(time, IsoFormat, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal | DateTimeStyles.AdjustToUniversal, out result))
                return DateTimeOffset.Parse(time, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal | DateTimeStyles.AdjustToUniversal);
            return result;
        }

        public static TimeSpan GetDateDuration(this DateTime date, DateTime startTime, DateTime endTime)
        {
            // Measures how much of the start-to-end span falls on the given calendar day. A span
            // from 22:00 to 03:00 the next morning gives 2 hours for the first day; a span that
            // never touches the day gives a negative result.
            date = date.Date;
            var time = date > startTime ? date : startTime;
            return GetMinTime(date.AddDays(1), endTime) - time;
        }

        public static IEnumerable<DateTime> GetDatesBetween(DateTime start, DateTime end, params DayOfWeek[] daysOfWeek)
        {
            for (var day = start.Date; day <= end.Date; day = day.AddDays(1))
            {
                // A null or empty day filter yields every date, with the end date included.
                if ((daysOfWeek == null) || (daysOfWeek.Length == 0) || daysOfWeek.Contains(day.DayOfWeek))
                    yield return day;
            }
        }

        public static DateTime GetWeekFirstDate(this DateTime date, DayOfWeek firstDayOfWeek)
        {
            var dateDayOfWeek = date.DayOfWeek;
            if (firstDayOfWeek == dateDayOfWeek)
                return date.Date;
            int daysBack;
            // From Wednesday with Monday as the first day this steps back 2 days; with Saturday it
            // steps back 7-(6-3)=4.
            if (firstDayOfWeek < dateDayOfWeek)
                daysBack = dateDayOfWeek - firstDayOfWeek;
            else
                daysBack = 7 - (firstDayOfWeek - dateDayOfWeek);
            date = date.AddDays(-daysBack);
            return date.Date;
        }

        public static DateTime GetMonthFirstDate(this DateTime date)
        {
            return new DateTime(date.Year, date.Month, 1);
        }

        public static DateTimeOffset GetMonthFirstDate(this DateTimeOffset date)
        {
            // Keeps the input's offset and sets the time to midnight.
            return new DateTimeOffset(date.Year, date.Month, 1, 0, 0, 0, date.Offset);
        }

        public static DateTime GetYearFirstDate(this DateTime date)
        {
            return new DateTime(date.Year, 1, 1);
        }
    }
}
