/// <summary>
/// A pet consumable that raises the pet's energy.
/// </summary>
public interface Energizer
{
}
