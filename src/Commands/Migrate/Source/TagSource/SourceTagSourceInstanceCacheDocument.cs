/*
 * Rebuilds a cached tag-source instance from a database row. The row's data column is JSON that
 * fills Version and CachedValue. The id, name, key and creation time come from the row's own
 * columns. Their JsonIgnore marks keep the JSON from setting them, so they hold column values
 * whatever the JSON contains.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.TagSource
{
    public class SourceTagSourceInstanceCacheDocument
    {
        public SourceTagSourceInstanceCacheDocument()
        {
        }

        /// <summary>
        /// When data is null, PopulateObject is skipped and Version and CachedValue stay null.
        /// </summary>
        public SourceTagSourceInstanceCacheDocument(object id, object name, object key, object data, object createdAt)
        {
            var json = ValueConverter.ToNullableString(data);
            if (json != null)
            {
                JsonConvert.PopulateObject(json, this);
            }

            Id = ValueConverter.ToInt32(id);
            Name = ValueConverter.ToNullableString(name);
            Key = ValueConverter.ToNullableString(key);
            CreatedAt = ValueConverter.ToNullableDateTime(createdAt);
        }

        [JsonIgnore]
        public int Id { get; set; }

        [JsonIgnore]
        public string Name { get; set; }

        [JsonIgnore]
        public string Key { get; set; }

        [JsonIgnore]
        public System.DateTime? CreatedAt { get; set; }

        public string Version { get; set; }

        public SourceCachedTagCombination[] CachedValue { get; set; }

        public int GetId() => Id;

        public string GetVersion() => Version;

        /// <summary>
        /// Never returns null: a missing CachedValue becomes an empty array, so callers can
        /// enumerate the result directly.
        /// </summary>
        public IEnumerable<SourceCachedTagCombination> GetCachedValue() => CachedValue ?? new SourceCachedTagCombination[0];
    }

    // One cached tag combination: Time holds its tags, Value its notes.
    public class SourceCachedTagCombination
    {
        public string[] Time { get; set; }

        public string Value { get; set; }
    }
}
