/*
 * Pairs a player id with an error text for sending.
 */
using System;

[Serializable]
public class ErrorReport {
	public string playerId;
	public string error;
}
