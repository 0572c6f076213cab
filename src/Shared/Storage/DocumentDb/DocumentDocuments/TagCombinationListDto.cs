namespace ManicTime.Client.Win.Migrator.Commands.Migrate.Target.TagSource
{
  public class TagCombinationListDto
  {
    public int TagCombinationListId { get; set; }

    public string Timestamp { get; set; }

    public string CacheTimestamp { get; set; }

    public TagCombinationDto[] TagCombinations { get; set; }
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
