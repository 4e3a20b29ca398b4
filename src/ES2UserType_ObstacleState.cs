using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Easy Save type of ObstacleState. Obstacles stand in the scene, keyed by position in
/// GameController.obstacles: a record is that position, then the state's own WriteState data,
/// which reading puts back into the obstacle at that position.
/// </summary>
public class ES2UserType_ObstacleState : ES2Type
{
	public ES2UserType_ObstacleState() : base(typeof(ObstacleState))
	{
	}

	public override void Write(object obj, ES2Writer writer)
	{
		ObstacleState state = (ObstacleState)obj;
		Vector3 position = Vector3.zero;
		foreach (KeyValuePair<Vector3, ObstacleState> entry in GameController.obstacles)
		{
			if (entry.Value == state)
			{
				position = entry.Key;
				break;
			}
		}
		writer.Write(position);
		state.WriteState(writer);
	}

	public override object Read(ES2Reader reader)
	{
		StateReader stateReader = ES2UserTypeSupport.GetStateReader(reader);
		Vector3 position = reader.Read<Vector3>();
		ObstacleState state;
		if (!GameController.obstacles.TryGetValue(position, out state))
		{
			// An obstacle no longer in the scene: its data is read into a spare state.
			state = (ObstacleState)Activator.CreateInstance(typeof(ObstacleState), true);
		}
		stateReader.OnBeforeStateRead(state);
		state.ReadState(stateReader);
		return state;
	}
}
