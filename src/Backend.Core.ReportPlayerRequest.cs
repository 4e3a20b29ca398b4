/*
 * Names a reported player together with an integer reason code.
 */
using System;

[Serializable]
public class ReportPlayerRequest {
	public Player player;
	public int reason;
}
