/*
 * A server record as read from the source, built from raw column values converted with
 * ValueConverter; BaseUri stays a string here, and CurrentTimelinePath is left for separate
 * assignment.
 */
using System;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Server
{
    public class SourceServerDocument
    {
        public SourceServerDocument()
        {
        }

        public SourceServerDocument(object identifier, object name, object baseUri, object apiKey, object createdAt, object lastModifiedAt)
        {
            Identifier = ValueConverter.ToNullableString(identifier);
            Name = ValueConverter.ToNullableString(name);
            BaseUri = ValueConverter.ToNullableString(baseUri);
            ApiKey = ValueConverter.ToNullableString(apiKey);
            CreatedAt = ValueConverter.ToNullableDateTime(createdAt);
            LastModifiedAt = ValueConverter.ToNullableDateTime(lastModifiedAt);
        }

        // The server's identifier is its id in the source database.
        public int ServerId => int.TryParse(Identifier, out var id) ? id : 0;

        /// <summary>
        /// ServerId parses this text: "12" gives 12, while null, empty or non-numeric text such as
        /// "abc" gives 0, so 0 also stands for an identifier that does not parse.
        /// </summary>
        public string Identifier { get; set; }

        public string Name { get; set; }

        public string BaseUri { get; set; }

        public string ApiKey { get; set; }

        public DateTime? CreatedAt { get; set; }

        public DateTime? LastModifiedAt { get; set; }

        public string CurrentTimelinePath { get; set; }
    }
}
