/// <summary>
/// Marks a fish species as unique: found once a fishing sector reaches level 3.
/// </summary>
public interface FishUnique {
}
