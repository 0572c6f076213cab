/*
 * Describes a shared timeline read from the source: the constructor stores the row's values, then
 * fills the JSON-visible properties from Data.
 */
using System;
using Newtonsoft.Json;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Server
{
    public class SourceTimelineShare
    {
        public SourceTimelineShare()
        {
        }

        public SourceTimelineShare(string identifier, string name, string data, string downloadId, DateTime? createdAt, DateTime? lastModifiedAt)
        {
            Identifier = identifier;
            Name = name;
            Data = data;
            DownloadId = downloadId;
            CreatedAt = createdAt;
            LastModifiedAt = lastModifiedAt;
            // Null or empty Data leaves ServerId and TimelineId at 0; malformed JSON throws from
            // Json.NET.
            if (!string.IsNullOrEmpty(data))
            {
                // Data holds the shared timeline and its server: {"ServerId":1,"TimelineId":3}
                JsonConvert.PopulateObject(data, this);
            }
        }

        public int ServerId { get; set; }

        public int TimelineId { get; set; }

        /// <summary>
        /// The JsonIgnore properties cannot be overwritten by Data, so the row values set above
        /// survive PopulateObject. Keys such as Username, TimelinePath, Access, CreateAt and
        /// DocumentLastWriteTimeUtc in Data would fill those unmarked properties.
        /// </summary>
        [JsonIgnore]
        public string Identifier { get; set; }

        [JsonIgnore]
        public string Name { get; set; }

        [JsonIgnore]
        public string Data { get; set; }

        [JsonIgnore]
        public string DownloadId { get; set; }

        [JsonIgnore]
        public DateTime? CreatedAt { get; set; }

        [JsonIgnore]
        public DateTime? LastModifiedAt { get; set; }

        public string Username { get; set; }

        public string TimelinePath { get; set; }

        public string Access { get; set; }

        public DateTime CreateAt { get; set; }

        public DateTime DocumentLastWriteTimeUtc { get; set; }
    }
}
