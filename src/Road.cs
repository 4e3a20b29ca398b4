using UnityEngine;

/// <summary>
/// A road end that traffic can turn back on or park at: cars leave it through the outgoing
/// waypoint.
/// </summary>
public class Road : MonoBehaviour
{
	public Waypoint outgoing;
}
