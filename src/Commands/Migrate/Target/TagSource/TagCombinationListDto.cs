/*
 * Describes a stored list of tag combinations, each holding a tag array and notes.
 */
using Newtonsoft.Json;

namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.TagSource
{
  public class TagCombinationListDto
  {
    public int TagCombinationListId { get; set; }

    public string Timestamp { get; set; }

    public string CacheTimestamp { get; set; }

    public TagCombinationDto[] TagCombinations { get; set; }

    /// <summary>
    /// The JsonIgnore aliases Id, Combinations and Version read and write the same backing
    /// properties, so JSON holds only TagCombinationListId, TagCombinations and CacheTimestamp.
    /// </summary>
    [JsonIgnore]
    public int Id
    {
      get => TagCombinationListId;
      set => TagCombinationListId = value;
    }

    [JsonIgnore]
    public TagCombinationDto[] Combinations
    {
      get => TagCombinations;
      set => TagCombinations = value;
    }

    [JsonIgnore]
    public string Version
    {
      get => CacheTimestamp;
      set => CacheTimestamp = value;
    }
  }

  public class TagCombinationDto
  {
    public string[] Tags { get; }

    public string Notes { get; }

    public TagCombinationDto(string[] tags, string notes)
    {
      Tags = tags;
      Notes = notes;
    }
  }
}
