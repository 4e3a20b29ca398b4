/// <summary>
/// A Facebook user as the game sees it: the Facebook id and display name.
/// </summary>
public class FacebookUser {
    public readonly string id;
    public readonly string name;

    public FacebookUser(string id, string name) {
        this.id = id;
        this.name = name;
    }
}
