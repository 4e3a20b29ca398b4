using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

/// <summary>
/// The game's wrapper of the Facebook SDK: init, login and session, the player's profile and
/// picture, the friends who play, and invites. Failed requests report no user, no friends and no
/// picture.
/// </summary>
public class FacebookClient {
    static readonly string[] READ_PERMISSIONS = { "public_profile", "user_friends" };

    /// <summary>
    /// Set when something Facebook-related wants the player's attention (e.g. a login reminder);
    /// drives the social buttons' badge and is cleared when the friends view opens.
    /// </summary>
    public bool requiresAttention { get; set; }

    public bool isInitialized {
        get { return FB.IsInitialized; }
    }

    public bool isLoggedIn {
        get { return FB.IsLoggedIn; }
    }

    /// <summary>
    /// Initializes the SDK once; the callback runs when it is ready (at once if it already is).
    /// </summary>
    public void Initialize(Action callback) {
        if (FB.IsInitialized) {
            callback();
        } else {
            FB.Init(() => callback());
        }
    }

    /// <summary>
    /// Gives the user of a login kept by the SDK from an earlier run, or null when there is none.
    /// </summary>
    public void RestoreSession(Action<FacebookUser> callback) {
        if (FB.IsLoggedIn) {
            LoadMe(callback);
        } else {
            callback(null);
        }
    }

    /// <summary>
    /// Logs in with the read permissions the game needs; the callback gets the logged-in user, or
    /// null if the login failed or was cancelled.
    /// </summary>
    public void LogIn(Action<FacebookUser> callback) {
        FB.LogInWithReadPermissions(READ_PERMISSIONS, result => {
            if (!string.IsNullOrEmpty(result.Error) || result.Cancelled || !FB.IsLoggedIn) {
                if (Utils.BACKEND_LOGS) Debug.LogFormat("Facebook login failed: {0}", result.Cancelled ? "cancelled" : result.Error);
                callback(null);
            } else {
                LoadMe(callback);
            }
        });
    }

    public void Logout() {
        FB.LogOut();
    }

    /// <summary>
    /// Loads the square profile picture of the user with this id; the callback gets null when
    /// there is none.
    /// </summary>
    public void LoadProfilePicture(string id, Action<Sprite> callback) {
        FB.API("/" + id + "/picture?type=square&width=128&height=128", HttpMethod.GET, result => {
            if (string.IsNullOrEmpty(result.Error) && result.Texture != null) {
                callback(result.Texture.AsSprite());
            } else {
                callback(null);
            }
        });
    }

    /// <summary>
    /// Opens the SDK's invite dialog for the player's friends.
    /// </summary>
    public void InviteFriends() {
        FB.AppRequest("Come and play with me!", null, "Invite friends", result => {
            if (Utils.BACKEND_LOGS) Debug.LogFormat("Facebook invite: {0}", result.Cancelled ? "cancelled" : (result.Error ?? "sent"));
        });
    }

    /// <summary>
    /// Gives the player's friends who play the game too (the friends the Graph API lists for the
    /// app); an empty list when they cannot be loaded.
    /// </summary>
    public void GetPlayingFriends(Action<List<FacebookUser>> callback) {
        FB.API("/me/friends?fields=id,name", HttpMethod.GET, result => {
            var friends = new List<FacebookUser>();
            object data;
            if (string.IsNullOrEmpty(result.Error) && result.ResultDictionary != null
                && result.ResultDictionary.TryGetValue("data", out data) && data is IEnumerable<object>) {
                foreach (var entry in (IEnumerable<object>)data) {
                    var user = ToUser(entry as IDictionary<string, object>);
                    if (user != null) {
                        friends.Add(user);
                    }
                }
            }
            callback(friends);
        });
    }

    void LoadMe(Action<FacebookUser> callback) {
        FB.API("/me?fields=id,name", HttpMethod.GET, result => {
            callback(string.IsNullOrEmpty(result.Error) ? ToUser(result.ResultDictionary) : null);
        });
    }

    static FacebookUser ToUser(IDictionary<string, object> fields) {
        object id, name;
        if (fields == null || !fields.TryGetValue("id", out id) || id == null) {
            return null;
        }
        fields.TryGetValue("name", out name);
        return new FacebookUser(id.ToString(), name as string);
    }
}
