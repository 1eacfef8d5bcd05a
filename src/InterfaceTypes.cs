/// <summary>
/// Interface kinds: Any and Classic.
/// </summary>
public enum InterfaceTypes
{
    Any,
    Classic
}
