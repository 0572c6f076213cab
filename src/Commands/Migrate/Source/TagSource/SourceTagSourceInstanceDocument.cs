/*
 * Rebuilds a tag-source instance from a source row. Name and path come from columns, and the data
 * column is JSON merged into ClientId, ExternalId, IsDeleted, Name and Settings. Update and delete
 * times are read from columns after the merge. The two transform methods hand the document to
 * target-side helpers, one with the migration info and one with the source reader, and return
 * whatever document those helpers produce.
 */
using System.Threading;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.TagSource.FreshBooks;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Target.TagSource.ServerTags;
using Newtonsoft.Json;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.TagSource
{
    public class SourceTagSourceInstanceDocument
    {
        public SourceTagSourceInstanceDocument()
        {
        }

        /// <summary>
        /// Name is assigned before PopulateObject, so a Name in the JSON replaces the column value.
        /// Path cannot be replaced this way because it is JsonIgnore.
        /// </summary>
        public SourceTagSourceInstanceDocument(object name, object path, object data, object updatedAt, object deletedAt)
        {
            Name = ValueConverter.ToNullableString(name);
            Path = ValueConverter.ToNullableString(path);
            var json = ValueConverter.ToNullableString(data);
            if (json != null)
            {
                JsonConvert.PopulateObject(json, this);
            }

            UpdatedAt = ValueConverter.ToNullableDateTime(updatedAt);
            DeletedAt = ValueConverter.ToNullableDateTime(deletedAt);
            // A row counts as deleted when either the JSON said so or the deleted-at column has a
            // value. For example, IsDeleted false in the JSON with DeletedAt set gives true.
            IsDeleted = IsDeleted || DeletedAt.HasValue;
        }

        [JsonIgnore]
        public int Id { get; set; }

        public string ClientId { get; set; }

        public string ExternalId { get; set; }

        public bool IsDeleted { get; set; }

        public string Name { get; set; }

        // The tag source's own settings, a JSON document of its plug-in.
        public string Settings { get; set; }

        [JsonIgnore]
        public string Path { get; set; }

        [JsonIgnore]
        public System.DateTime? UpdatedAt { get; set; }

        [JsonIgnore]
        public System.DateTime? DeletedAt { get; set; }

        public string GetClientId() => ClientId;

        public string GetExternalId() => ExternalId;

        public bool GetIsDeleted() => IsDeleted;

        public string GetName() => Name;

        public string GetData() => Settings;

        public SourceTagSourceInstanceDocument TransformTagSourceCollectionData(MigrationInfo migrationInfo) => ServerTagsHelper.MigrateDocument(this, migrationInfo);

        public SourceTagSourceInstanceDocument TransformTagSourceReferencedDataToJson(SourceDatabaseReader sourceDatabaseReader, CancellationToken cancellationToken) => FreshBooksHelper.MigrateDocument(this, sourceDatabaseReader, cancellationToken);
    }
}
