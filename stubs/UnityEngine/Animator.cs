// Stand-in of the Unity engine: Animator; nothing is animated here, parameters and the requested state are kept.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		private class Parameter
		{
			public AnimatorControllerParameter info;
			public float floatValue;
			public int intValue;
			public bool boolValue;
		}

		private readonly List<Parameter> _parameters = new List<Parameter>();

		public float speed { get; set; } = 1f;
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public bool applyRootMotion { get; set; }

		/// <summary>Name of the state last asked for with Play.</summary>
		public string currentStateName { get; private set; }

		/// <summary>Layers of the controller: its base layer, none without a controller.</summary>
		public int layerCount { get { return runtimeAnimatorController != null ? 1 : 0; } }

		/// <summary>Parameters set so far (no controller defines any here).</summary>
		public int parameterCount { get { return _parameters.Count; } }

		public AnimatorControllerParameter GetParameter(int index) { return _parameters[index].info; }

		public AnimatorControllerParameter[] parameters {
			get { return _parameters.ConvertAll(p => p.info).ToArray(); }
		}

		/// <summary>Hash of a parameter or state name.</summary>
		public static int StringToHash(string name)
		{
			// FNV-1a: stable across runs, like Unity's name hash.
			unchecked {
				uint hash = 2166136261;
				foreach (char c in name ?? string.Empty) {
					hash = (hash ^ c) * 16777619;
				}
				return (int)hash;
			}
		}

		private Parameter Find(string name, AnimatorControllerParameterType type, bool create)
		{
			foreach (var p in _parameters) {
				if (p.info.name == name) return p;
			}
			if (!create) return null;
			var parameter = new Parameter { info = new AnimatorControllerParameter { name = name, type = type } };
			_parameters.Add(parameter);
			return parameter;
		}

		public void SetBool(string name, bool value) { Find(name, AnimatorControllerParameterType.Bool, true).boolValue = value; }
		public bool GetBool(string name) { var p = Find(name, AnimatorControllerParameterType.Bool, false); return p != null && p.boolValue; }
		public void SetInteger(string name, int value) { Find(name, AnimatorControllerParameterType.Int, true).intValue = value; }
		public int GetInteger(string name) { var p = Find(name, AnimatorControllerParameterType.Int, false); return p != null ? p.intValue : 0; }
		public void SetFloat(string name, float value) { Find(name, AnimatorControllerParameterType.Float, true).floatValue = value; }
		public float GetFloat(string name) { var p = Find(name, AnimatorControllerParameterType.Float, false); return p != null ? p.floatValue : 0f; }

		/// <summary>A trigger stays set until a transition would consume it; none runs here.</summary>
		public void SetTrigger(string name) { Find(name, AnimatorControllerParameterType.Trigger, true).boolValue = true; }
		public void ResetTrigger(string name) { var p = Find(name, AnimatorControllerParameterType.Trigger, false); if (p != null) p.boolValue = false; }

		public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
		public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }
		public void Play(string stateName, int layer, float normalizedTime) { currentStateName = stateName; }
	}
}
