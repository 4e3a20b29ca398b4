/// <summary>
/// Shop category of decorations; its sprites are under Sprites/Decorations/Miscelanous.
/// </summary>
public abstract class Miscelanous : Decoration
{
}
