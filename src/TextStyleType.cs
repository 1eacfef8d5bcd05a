/// <summary>
/// Text style kinds: header, body text and button.
/// </summary>
public enum TextStyleType
{
    Header,
    Text,
    Button
}
