/*
 * Maps rows from the source database's queries to the Source DTO types, one static method per row
 * shape. Every column goes through Value, which turns DBNull into null, and then through a typed
 * helper that decides what a missing value becomes: 0 for Int and Long, null for NullableInt, Text
 * and Bytes. A few mappers also parse JSON held in a column. A column name absent from the result
 * set makes the reader's indexer throw, so each method needs a query that selects all of its
 * columns.
 */
using System;
using System.Data;
using System.Globalization;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Statistics;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.TagShortcuts;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Timesheets;
using Newtonsoft.Json;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source
{
    // Turns the current row of a source query into its Source DTO (columns by name, NULL as DBNull).
    public static class SourceDatabaseDtoMapper
    {
        /// <summary>
        /// A NULL Id, DisplayOrder or UpdateInterval maps to 0, not to an error.
        /// </summary>
        public static SourceTimeline GetSourceTimeline(IDataRecord reader) =>
            new SourceTimeline(
                Int(reader, "Id"),
                Text(reader, "TypeName"),
                Text(reader, "DisplayName"),
                Int(reader, "DisplayOrder"),
                Text(reader, "GenericTypeName"),
                Text(reader, "SourceTypeName"),
                Text(reader, "SourceAddress"),
                Int(reader, "UpdateInterval"),
                Text(reader, "TextData"));

        public static SourceFolder GetSourceFolder(IDataRecord reader) =>
            new SourceFolder(Int(reader, "Id"), Text(reader, "GroupName"), Int(reader, "FolderColor"), Text(reader, "KEY"));

        // A group's folder is its parent ([ParentGroupId] is a [Folder].[Id]); [Icon] is the small icon.
        public static SourceGroup GetSourceGroup(IDataRecord reader) =>
            new SourceGroup(
                Int(reader, "Id"),
                Text(reader, "DisplayName") ?? Text(reader, "Name"),
                Int(reader, "Color"),
                Bytes(reader, "Icon"),
                null,
                NullableInt(reader, "ParentGroupId"),
                Text(reader, "Visualization"),
                Text(reader, "Key"),
                false,
                Int(reader, "ColorAutomatic") != 0);

        // [ListGroupDocument] is the JSON array of the list's group ids; without it the list is its [GroupId].
        public static SourceGroupList GetSourceGroupList(IDataRecord reader)
        {
            var document = Text(reader, "ListGroupDocument");
            // A document of "[3,7]" gives {3, 7}; with no document and a NULL GroupId the list is
            // {0}; a document holding JSON null yields a null array.
            var groupIds = document != null ? JsonConvert.DeserializeObject<int[]>(document) : new[] { Int(reader, "GroupId") };
            // The second and third arguments are always false and null here.
            return new SourceGroupList(Int(reader, "Id"), false, null, groupIds);
        }

        // [StartIndex]/[EndIndex] are Unix seconds (UTC); [FolderNumber] is the activity's group list.
        public static SourceActivity GetSourceActivity(IDataRecord reader) =>
            new SourceActivity(
                Int(reader, "Id"),
                Text(reader, "Text"),
                NullableInt(reader, "GroupId"),
                NullableInt(reader, "FolderNumber"),
                DateTimeOffset.FromUnixTimeSeconds(Long(reader, "StartIndex")),
                DateTimeOffset.FromUnixTimeSeconds(Long(reader, "EndIndex")),
                Text(reader, "OriginalText"));

        /// <summary>
        /// Only the group and timeline ids are taken; NULL in either becomes 0.
        /// </summary>
        public static SourceDbGroupStatistics GetSourceDbGroupStatistics(IDataRecord reader) =>
            new SourceDbGroupStatistics { GroupId = Int(reader, "GroupId"), TimelineId = Int(reader, "TimeLineId") };

        /// <summary>
        /// MaxCount is read as a 64-bit value and the other numbers as 32-bit; NULL in any of them
        /// becomes 0.
        /// </summary>
        public static SourceDbTopStatistics GetSourceStatisticsTop(IDataRecord reader) =>
            new SourceDbTopStatistics
            {
                TimelineId = Int(reader, "TimeLineID"),
                Key = Text(reader, "Key"),
                QueryType = Int(reader, "QueryType"),
                MaxCount = Long(reader, "MaxCount"),
                MaximumQueryResults = Int(reader, "MaximumQueryResults")
            };

        /// <summary>
        /// Same columns as GetSourceDbStatisticsGroup, but builds the group-statistics group type.
        /// </summary>
        public static SourceDbGroupStatisticsGroup GetSourceDbGroupStatisticsGroup(IDataRecord reader) =>
            new SourceDbGroupStatisticsGroup { Id = Int(reader, "Id"), Key = Text(reader, "Key"), DisplayName = Text(reader, "DisplayName"), ParentKey = Text(reader, "ParentKey") };

        /// <summary>
        /// StartTime and EndTime are kept as raw 64-bit numbers; unlike GetSourceActivity, no
        /// conversion to a time is done here.
        /// </summary>
        public static SourceDbStatistics GetSourceDbStatistics(IDataRecord reader) =>
            new SourceDbStatistics
            {
                Id = Int(reader, "Id"),
                StatisticsGroupId = Int(reader, "StatisticsGroupId"),
                Key = Text(reader, "Key"),
                TimelineId = Int(reader, "TimeLineId"),
                StartTime = Long(reader, "StartTime"),
                EndTime = Long(reader, "EndTime"),
                ComplexQuery = Text(reader, "ComplexQuery"),
                Description = Text(reader, "Description")
            };

        public static SourceDbStatisticsGroup GetSourceDbStatisticsGroup(IDataRecord reader) =>
            new SourceDbStatisticsGroup { Id = Int(reader, "Id"), Key = Text(reader, "Key"), DisplayName = Text(reader, "DisplayName"), ParentKey = Text(reader, "ParentKey") };

        // The timesheet cache row names its timesheet by [Key].
        public static SourceTimeSheet GetSourceTimesheet(IDataRecord reader) =>
            new SourceTimeSheet { Name = Text(reader, "Key") };

        // [Settings] is the shortcut as JSON: {"Key":"w","Tags":["…"],"Notes":"…"}.
        public static SourceTagShortcut GetSourceTagShortcut(IDataRecord reader)
        {
            var settings = Text(reader, "Settings");
            // With no Settings text, or with JSON that deserializes to null, an empty shortcut is
            // used, so the method never returns null.
            var shortcut = (settings != null ? JsonConvert.DeserializeObject<SourceTagShortcut>(settings) : null) ?? new SourceTagShortcut();
            // Assigned after deserializing, so the column's Id and the raw text replace any Id or
            // Settings value inside the JSON.
            shortcut.Id = Int(reader, "Id");
            shortcut.Settings = settings;
            return shortcut;
        }

        private static object Value(IDataRecord reader, string name)
        {
            // DBNull is the only value mapped to null; every other value, including an empty
            // string, passes through unchanged.
            var value = reader[name];
            return value is DBNull ? null : value;
        }

        private static int Int(IDataRecord reader, string name) => NullableInt(reader, name) ?? 0;

        private static int? NullableInt(IDataRecord reader, string name)
        {
            var value = Value(reader, name);
            // Convert.ToInt32 with the invariant culture accepts boxed numbers and numeric strings
            // alike: the string "42" gives 42, and a value outside the int range throws
            // OverflowException.
            return value == null ? (int?)null : Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }

        private static long Long(IDataRecord reader, string name)
        {
            var value = Value(reader, name);
            // Same rule as NullableInt but 64-bit, with NULL becoming 0 directly.
            return value == null ? 0 : Convert.ToInt64(value, CultureInfo.InvariantCulture);
        }

        private static string Text(IDataRecord reader, string name) => ValueConverter.ToNullableString(Value(reader, name));

        /// <summary>
        /// Any value that is not a byte array, NULL included, gives null instead of throwing.
        /// </summary>
        private static byte[] Bytes(IDataRecord reader, string name) => Value(reader, name) as byte[];
    }
}
