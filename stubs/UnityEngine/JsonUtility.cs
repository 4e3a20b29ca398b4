// Stand-in of the Unity engine: JsonUtility, JSON by Unity's rules, handed on to Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine {

	/// <summary>
	/// An object's public fields and [SerializeField] private fields, never properties, static, const,
	/// readonly or [NonSerialized] fields.
	/// </summary>
	public static class JsonUtility {

		private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings {
			ContractResolver = new UnityFieldsResolver()
		};

		public static string ToJson(object obj) {
			return obj == null ? string.Empty : JsonConvert.SerializeObject(obj, Settings);
		}

		public static T FromJson<T>(string json) {
			return JsonConvert.DeserializeObject<T>(json, Settings);
		}

		private class UnityFieldsResolver : DefaultContractResolver {

			protected override List<MemberInfo> GetSerializableMembers(Type objectType) {
				List<MemberInfo> members = new List<MemberInfo>();
				for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType) {
					foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						// Unlike Unity, which skips fields whose class lacks [Serializable] and
						// fields of dictionary type, this stub keeps such fields and
						// Newtonsoft.Json writes them.
						bool serialized = field.IsPublic || field.IsDefined(typeof(SerializeField), true);
						if (serialized && !field.IsInitOnly && !field.IsNotSerialized) {
							members.Add(field);
						}
					}
				}
				return members;
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization) {
				JsonProperty property = base.CreateProperty(member, memberSerialization);
				property.Readable = true;
				property.Writable = true;
				return property;
			}
		}
	}
}
