/// <summary>
/// Lives in the Pigpen and gives bacon.
/// </summary>
public class Pig : ProducingAnimal
{
}
