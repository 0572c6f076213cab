/*
 * Converts tag source instances, and their cached tag combinations, read from the source database
 * into target documents. Instance documents go through a lazy filter that rewrites two kinds of
 * client id and drops any document whose rewrite returns null. Each document that remains is then
 * mapped and paired with its source id. Cache documents are built only for ids present in the
 * migrated id map, so the instances must be migrated and their ids mapped before the caches.
 */
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source;
using ManicTime.Client.Win.Migrator.Commands.Migrate.Source.TagSource;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.TagSource
{
    public static class TagSourceHelper
    {
        public static Tuple<int, TagSourceInstanceDocument>[] CreateTagSourceInstanceDocuments(SourceDatabaseReader sourceDatabaseReader, MigrationInfo migrationInfo, CancellationToken cancellationToken)
        {
            // Each result keeps the source Id next to its converted document, because the source
            // id is needed to match cache documents later.
            return sourceDatabaseReader.ReadTagSourceInstanceDocuments(cancellationToken).RelateDocumentWithCollectionTransformations(sourceDatabaseReader, migrationInfo, cancellationToken)
                .Select(x => Tuple.Create(x.Id, CreateTagSourceInstanceDocument(x)))
                .ToArray();
        }

        public static TagCombinationListDto[] CreateTagSourceInstanceCacheDocuments(SourceDatabaseReader sourceDatabaseReader, Dictionary<int, int> migratedTagSourceInstanceIdMap, CancellationToken cancellationToken)
        {
            // Read into an array once because it is searched once per map entry; each search is
            // linear, so the cost grows with map size times cache count.
            var sourceTagSourceInstanceCacheDocuments = sourceDatabaseReader.ReadTagSourceInstanceCacheDocuments(cancellationToken).ToArray();

            // The key is the source instance id and the value is the new id. Entries with no
            // matching cache document produce null and are filtered out, and if several cache
            // documents share an id, only the first is used.
            return migratedTagSourceInstanceIdMap.Select(kvp =>
                CreateTagSourceInstanceCacheDocument(sourceTagSourceInstanceCacheDocuments.FirstOrDefault(x => x.GetId() == kvp.Key), kvp.Value)).Where(x => x != null).ToArray();
        }

        private static IEnumerable<SourceTagSourceInstanceDocument> RelateDocumentWithCollectionTransformations(this IEnumerable<SourceTagSourceInstanceDocument> documents, SourceDatabaseReader sourceDatabaseReader, MigrationInfo migrationInfo,
            CancellationToken cancellationToken)
        {
            foreach (var document in documents)
            {
                var resultDocument = document;
                var clientId = document.GetClientId();
                // Only these two client ids are transformed and any other passes through
                // unchanged.
                if (clientId == "LongestRunningTimeTag")
                {
                    resultDocument = document.TransformTagSourceCollectionData(migrationInfo);
                }
                else if(clientId == "ValueTag")
                {
                    resultDocument = document.TransformTagSourceReferencedDataToJson(sourceDatabaseReader, cancellationToken);
                }

                if (resultDocument == null)
                {
                    continue;
                }

                yield return resultDocument;
            }
        }

        private static TagSourceInstanceDocument CreateTagSourceInstanceDocument(SourceTagSourceInstanceDocument sourceTagSourceInstanceDocument)
        {
            return new TagSourceInstanceDocument()
            {
                ClientId = sourceTagSourceInstanceDocument.GetClientId(),
                ExternalId = sourceTagSourceInstanceDocument.GetExternalId(),
                IsDeleted = sourceTagSourceInstanceDocument.GetIsDeleted(),
                Name = sourceTagSourceInstanceDocument.GetName(),
                Data = JsonConvert.DeserializeObject<ExpandoObject>(sourceTagSourceInstanceDocument.GetData() ?? string.Empty, new ExpandoObjectConverter())
            };
        }

        private static TagCombinationListDto CreateTagSourceInstanceCacheDocument(SourceTagSourceInstanceCacheDocument sourceTagSourceInstanceCacheDocument, int id)
        {
            // Null means no cache document matched the source id.
            if (sourceTagSourceInstanceCacheDocument == null)
            {
                return null;
            }

            return new TagCombinationListDto
            {
                Id = id,
                Combinations = sourceTagSourceInstanceCacheDocument.GetCachedValue().Select(x => new TagCombinationDto(x.Time, x.Value)).ToArray(),
                Version = sourceTagSourceInstanceCacheDocument.GetVersion()
            };
        }
    }
}
