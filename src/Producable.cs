/// <summary>
/// Marks goods that a building or a plant produces; their description names where they come from.
/// </summary>
public interface Producable
{
}
