/// <summary>
/// The farm workshop decoration; the demo farm parks the tractor beside it.
/// </summary>
public class Workshop : Miscelanous
{
}
