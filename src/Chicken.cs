/// <summary>
/// Lives in the Henhouse and gives eggs.
/// </summary>
public class Chicken : ProducingAnimal
{
}
