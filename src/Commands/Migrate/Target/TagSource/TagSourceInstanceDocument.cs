/*
 * A tag source instance record with an id, a provider id, a name, starting tags, an approval flag,
 * free-form settings, an update time and a timestamp. ClientId and Data are alternate names for
 * ServiceProviderId and Settings, and they are excluded from JSON.
 */
using System;
using System.Dynamic;
using Newtonsoft.Json;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.TagSource
{
    public class TagSourceInstanceDocument
    {
        /// <summary>
        /// The id, update time and timestamp are readonly and are set only by the full constructor.
        /// </summary>
        private readonly int tagSourceInstanceId;
        private string serviceProviderId;
        private string name;
        private string[] startingTags;
        private bool isApprovedTagSource;
        private ExpandoObject settings;
        private readonly DateTime updatedUtcTime;
        private readonly string timestamp;

        /// <summary>
        /// The parameterless constructor leaves the id at 0, the update time at default and the
        /// timestamp null. Newtonsoft uses this constructor and cannot set the get-only properties,
        /// so those keep their defaults when the object is deserialized.
        /// </summary>
        public TagSourceInstanceDocument()
        {
        }

        public TagSourceInstanceDocument(int tagSourceInstanceId, string serviceProviderId, string name, string[] startingTags, bool isApprovedTagSource, ExpandoObject settings, DateTime updatedUtcTime, string timestamp)
        {
            this.tagSourceInstanceId = tagSourceInstanceId;
            // These values go through their property setters. The readonly fields are assigned
            // directly.
            ServiceProviderId = serviceProviderId;
            Name = name;
            StartingTags = startingTags;
            IsApprovedTagSource = isApprovedTagSource;
            Settings = settings;
            this.updatedUtcTime = updatedUtcTime;
            this.timestamp = timestamp;
        }

        public int TagSourceInstanceId => tagSourceInstanceId;

        public string ServiceProviderId
        {
            get => serviceProviderId;
            set => serviceProviderId = value;
        }

        public string Name
        {
            get => name;
            set => name = value;
        }

        public string[] StartingTags
        {
            get => startingTags;
            set => startingTags = value;
        }

        public bool IsApprovedTagSource
        {
            get => isApprovedTagSource;
            set => isApprovedTagSource = value;
        }

        public ExpandoObject Settings
        {
            get => settings;
            set => settings = value;
        }

        public DateTime UpdatedUtcTime => updatedUtcTime;
        public string Timestamp => timestamp;

        public string ExternalId { get; set; }

        public bool IsDeleted { get; set; }

        /// <summary>
        /// ClientId reads and writes ServiceProviderId. It is ignored by JSON so the value is
        /// serialized only once.
        /// </summary>
        [JsonIgnore]
        public string ClientId
        {
            get => ServiceProviderId;
            set => ServiceProviderId = value;
        }

        /// <summary>
        /// Data reads and writes Settings and is likewise left out of JSON.
        /// </summary>
        [JsonIgnore]
        public ExpandoObject Data
        {
            get => Settings;
            set => Settings = value;
        }
    }
}
