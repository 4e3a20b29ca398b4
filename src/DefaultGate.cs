/// <summary>
/// The farm gate model the farm starts with.
/// </summary>
public class DefaultGate : Decoration
{
}
