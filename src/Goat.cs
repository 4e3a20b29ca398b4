/// <summary>
/// Lives in the GoatYard and gives goat milk.
/// </summary>
public class Goat : ProducingAnimal
{
}
