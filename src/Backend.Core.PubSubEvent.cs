/*
 * Serializable event whose only data is the time it was published.
 */
using System;

[Serializable]
public class PubSubEvent {
	public DateTime publishTime;
}
