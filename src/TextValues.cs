/// <summary>
/// Plain data holder for two texts, an environment id and a creation time.
/// </summary>
internal class TextValues
{
    public string FirstText { get; set; }
    public string SecondText { get; set; }
    public string EnvironmentId { get; set; }
    public System.DateTime CreatedOn { get; set; }
}
