/*
 * Registers how tag combination list documents are keyed, partitioned and rebuilt from storage
 * metadata, then saves new lists through the document database.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Shared.Storage.DocumentDb;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.TagSource
{
  public class TagCombinationListDatabase
  {
    private readonly DocumentDatabase documentDatabase;

    public TagCombinationListDatabase(DocumentDatabase documentDatabase)
    {
      this.documentDatabase = documentDatabase;
      // The configuration runs in the constructor, so it is in place before any save.
      documentDatabase.Configure(DocumentConfiguration.Create<TagCombinationListDto>()
        .ForKey(x => x.TagCombinationListId)
        .SetPartitionKey(x => x.Timestamp, p => p)
        .ConfigureModify((tagCombinationListDto, metadata) =>
        {
          // This step overwrites the DTO's key and timestamp with the metadata values, converting
          // the id to int.
          tagCombinationListDto.TagCombinationListId = Convert.ToInt32(metadata.Id);
          tagCombinationListDto.Timestamp = metadata.Timestamp;
          return tagCombinationListDto;
        }));
    }

    public async Task<TagCombinationListDto> SaveTagCombinationListAsync(TagCombinationListDto tagCombinationListDto, CancellationToken cancellationToken)
    {
      // Returns the DTO that CreateAsync hands back.
      return await documentDatabase.CreateAsync(tagCombinationListDto, cancellationToken).ConfigureAwait(false);
    }
  }
}
