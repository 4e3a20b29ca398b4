/// <summary>
/// Lives in the SheepPasture and gives wool.
/// </summary>
public class Sheep : ProducingAnimal
{
}
