/*
 * Serializable JSON shapes of an auth reply: status, message and optional user id.
 */
using System;


[Serializable]
public class AuthData {
	public string userid;
}

[Serializable]
public class AuthResult {
	public int success;
	public string message;
	public AuthData data;
}
