/*
 * Holds one target timeline as it is serialized to JSON. Id, Key and UpdatedOn are JSON-ignored
 * aliases that read and write the serialized fields directly. CreatedOn converts to and from the
 * Timestamp string, and Type, FieldName and HierarchyKeyName are read from entries in Properties.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.Core
{
    public class ViewTimeline
    {
        public int TimelineId { get; set; }
        public string TimelineKey { get; set; }
        public string SchemaName { get; set; }
        public string BaseSchemaName { get; set; }
        public string DisplayName { get; set; }
        public int DisplayOrder { get; set; }
        public string SourceType { get; set; }
        public string SourceAddress { get; set; }
        public int UpdateInterval { get; set; }
        public string Timestamp { get; set; }
        public DateTime UpdatedUtcTime { get; set; }
        public Dictionary<string, object> Properties { get; set; }

        [JsonIgnore]
        public int Id { get => TimelineId; set => TimelineId = value; }

        [JsonIgnore]
        public string Key { get => TimelineKey; set => TimelineKey = value; }

        [JsonIgnore]
        public DateTime UpdatedOn { get => UpdatedUtcTime; set => UpdatedUtcTime = value; }

        [JsonIgnore]
        public DateTime CreatedOn
        {
            // A null or empty Timestamp yields default(DateTime) instead of throwing; otherwise
            // RoundtripKind keeps the Kind written in the string, so a trailing Z parses as Utc.
            get => string.IsNullOrEmpty(Timestamp) ? default(DateTime) : DateTime.Parse(Timestamp, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            // The "o" round-trip format writes a string that the getter parses back to the same
            // value and Kind.
            set => Timestamp = value.ToString("o", CultureInfo.InvariantCulture);
        }

        // the column name of this timeline in timesheets
        [JsonIgnore]
        public string Name => TimelineKey;

        [JsonIgnore]
        public string Type => GetProperty("type");

        [JsonIgnore]
        public string FieldName => GetProperty("fieldName");

        [JsonIgnore]
        public string HierarchyKeyName => GetProperty("hierarchyKeyName");

        private string GetProperty(string name)
        {
            object value = null;
            // Returns null when Properties is null, the key is absent or the stored value is null;
            // any other value is converted with ToString.
            return Properties != null && Properties.TryGetValue(name, out value) ? value?.ToString() : null;
        }
    }
}
