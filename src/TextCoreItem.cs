/// <summary>
/// Pairs a text ID with its body text, both initially empty.
/// </summary>
public class TextCoreItem {
	public string ID = string.Empty;
	public string text = string.Empty;
}
