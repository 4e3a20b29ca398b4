/// <summary>
/// Lives in the Cowshed and gives milk.
/// </summary>
public class Cow : ProducingAnimal
{
}
