/// <summary>
/// Extension that sets a UILabel's text through a method call.
/// </summary>
public static class NorvitiaExtensions
{
    public static void SetText(this UILabel label, string text)
    {
        label.text = text;
    }
}
