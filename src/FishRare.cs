/// <summary>
/// Marks a fish species as rare: found once a fishing sector reaches level 2.
/// </summary>
public interface FishRare {
}
