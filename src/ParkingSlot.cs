/*
 * Road segment where a visitor can park. Only the parked visitor's name is saved: an occupied flag
 * is written, followed by the name when occupied.
 */
using UnityEngine;

public class ParkingSlot : Road, SerializableObject {

	/// <summary>
	/// Occupied means a live visitor object is set, not that visitorName is filled.
	/// </summary>
	public bool isOccuppied { get { return visitor != null; } }
	public string visitorName;
	public FarmVisitor visitor;

	/// <summary>
	/// Position and rotation come from the outgoing connection's transform.
	/// </summary>
	public Vector3 position { get { return outgoing.transform.position; } }
	public Quaternion rotation { get { return outgoing.transform.rotation; } }

	public ParkingSlot() {}

	public void ReadState(StateReader reader) {
		bool isOccuppied = reader.Read<bool>();
		// Restores only the name, and visitor stays unset, so isOccuppied remains false after
		// loading.
		if(isOccuppied) visitorName = reader.Read<string>();
	}

	public void WriteState(ES2Writer writer) {
		writer.Write(isOccuppied);
		if(isOccuppied) writer.Write<string>(visitorName);
	}
}
