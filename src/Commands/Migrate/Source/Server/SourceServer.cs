/*
 * Describes a server the source knew about, with its address, credentials, sync state and identity
 * fields; Type and IsActive are computed from Url and LastSyncTime on each read.
 */
using System;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Source.Server
{
    public class SourceServer
    {
        public SourceServer()
        {
        }

        /// <summary>
        /// Sets only the identity, base address, key and timestamps; Url stays null, so Type reads
        /// Server until Url is set, because Type looks at Url and not at BaseUri.
        /// </summary>
        public SourceServer(string identifier, string name, Uri baseUri, string apiKey, DateTime? createdAt, DateTime? lastModifiedAt)
        {
            Identifier = identifier;
            Name = name;
            BaseUri = baseUri;
            ApiKey = apiKey;
            CreatedAt = createdAt;
            LastModifiedAt = lastModifiedAt;
        }

        public int Id { get; set; }

        public string Url { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        public DateTime? LastSyncTime { get; set; }

        public ApproveServerTagsType ApproveTagsType { get; set; }

        // The client server is the one running on this computer.
        public ServerType Type => Uri.TryCreate(Url, UriKind.Absolute, out var uri) && uri.IsLoopback ? ServerType.Client : ServerType.Server;

        /// <summary>
        /// True as soon as LastSyncTime holds any value; clearing it makes the server inactive.
        /// </summary>
        public bool IsActive => LastSyncTime.HasValue;

        public string Identifier { get; set; }

        public string Name { get; set; }

        public Uri BaseUri { get; set; }

        public string ApiKey { get; set; }

        public DateTime? CreatedAt { get; set; }

        public DateTime? LastModifiedAt { get; set; }

        public string DbFolderPath { get; set; }

        public string CreatedAtUtc { get; set; }
    }
}
