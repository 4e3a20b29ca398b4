/// <summary>
/// Marks a fish species as common: found in every fishing sector from its first level.
/// </summary>
public interface FishCommon {
}
