/// <summary>
/// Marks goods that a pet can be given from its info panel.
/// </summary>
public interface PetConsumable
{
}
