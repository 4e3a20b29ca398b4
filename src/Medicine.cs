/// <summary>
/// A pet consumable that raises the pet's health.
/// </summary>
public interface Medicine
{
}
