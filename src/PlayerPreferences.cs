/// <summary>
/// The player's choices kept with the farm: whether the game may ask for a rating, whether the
/// player ever logged in with Facebook, and the social likes of the roadside shop ads.
/// </summary>
public class PlayerPreferences : SerializableObject
{
	/// <summary>
	/// Which roadside shop ads the player likes to see.
	/// </summary>
	public enum SocialLike
	{
		NONE,
		FRIENDS,
		EVERYONE
	}

	public bool mayAskForRating = true;
	public bool wasEverLoggedToFacebook;

	public void WriteState(ES2Writer writer)
	{
		writer.Write(mayAskForRating);
		writer.Write(wasEverLoggedToFacebook);
	}

	public void ReadState(StateReader reader)
	{
		mayAskForRating = reader.Read<bool>();
		wasEverLoggedToFacebook = reader.Read<bool>();
	}
}
