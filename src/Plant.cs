/// <summary>
/// Shop category of decorations; its sprites are under Sprites/Decorations/Plant.
/// </summary>
public abstract class Plant : Decoration
{
}
