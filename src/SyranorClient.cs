/*
 * Client for an account service's auth endpoints that also remembers the logged-in user between
 * sessions. Login and Register put their fields in a dictionary for CallAuthEndpoint, which adds
 * the game name, builds the URL and sends an authorized POST whose reply is decoded from UTF-8
 * JSON into AuthResult. A reply with user data stores the user, saves its id to PlayerPrefs and
 * raises loginCallback with true; the caller's callback runs for every reply. The constructor
 * restores the saved id, so isLoggedIn can be true before any request.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class SyranorClient {
	private const string ENDPOINT = "https://{0}.syranor.de/external/";
	private const string SECRET = "SYRANOR_SECRET_PLACEHOLDER";

	private RestClient _client;
	private AuthData _currentUser;
	private string _endpointUrl;

	public SyranorClient() {
		// Debug builds target a separate host.
		_endpointUrl = string.Format(ENDPOINT, Utils.DEBUG_MODE ? "kernel-dev" : "kernel");
		_client = new RestClient(new SyranorSignatureProvider(SECRET));

		string user = PlayerPrefs.GetString("syranorUser");
		if (!Utils.IsEmpty(user)) {
			_currentUser = new AuthData {
				userid = user
			};
		}
	}

	public event Action<bool> loginCallback = (a) => {};

	public void Login(string username, string password, Action<AuthResult> callback) {
		var args = new Dictionary<string, string> {
			{"password", password}
		};

		// Either email or username needs to be specified
		if (username.Contains ("@")) {
			args ["email"] = username;
		} else {
			args ["username"] = username;
		}

		CallAuthEndpoint("authenticate", args, callback);
	}

	public void Register(string username, string email, string password, Action<AuthResult> callback) {
		var args = new Dictionary<string, string> {
			{"password", password},
			{"username", username},
			{"email", email}
		};

		CallAuthEndpoint("register", args, callback);
	}

	/// <summary>
	/// Clears the saved id but raises no loginCallback.
	/// </summary>
	public void Logout() {
		_currentUser = null;
		PlayerPrefs.SetString("syranorUser", null);
		PlayerPrefs.Save();
	}

	private void CallAuthEndpoint(string method, Dictionary<string, string> args, Action<AuthResult> callback) {
		args ["game"] = Uri.EscapeDataString("BlockyFarm");
		string url = new URLBuilder(_endpointUrl).Build(method, args);
		_client.Execute<AuthResult>(new SyranorRequest(url, "POST", useAuthorization: true), (AuthResult result) => {
			Debug.LogFormat("Current user is {0}", result.data != null ? result.data.userid : "null");
			if (result.data != null) {
				OnLoggedIn(result);
			}
			callback(result);
		}, Deserializer);
	}

	private AuthResult Deserializer(byte[] input) {
		return Utils.FromJson<AuthResult>(Encoding.UTF8.GetString(input));
	}

	private void OnLoggedIn(AuthResult result) {
		_currentUser = result.data;
		PlayerPrefs.SetString("syranorUser", result.data.userid);
		PlayerPrefs.Save();
		loginCallback(true);
	}

	public bool isLoggedIn {
		get { return _currentUser != null; }
	}

	public string userId {
		get { return _currentUser != null ? _currentUser.userid : null; }
	}
}
