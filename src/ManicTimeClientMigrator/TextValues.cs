internal class TextValues
{
    public string FirstText { get; set; }
    public string SecondText { get; set; }
}
