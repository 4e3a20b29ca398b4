// Replacement of the FullSerializer plugin: object <-> JSON value conversion with FullSerializer's member rules, handing on to Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace FullSerializer
{
	/// <summary>
	/// Converts objects to and from fsData. As FullSerializer does by default: public fields, public
	/// properties with a public getter and setter, and non-public fields marked [SerializeField] are
	/// written; [NonSerialized] and [fsIgnore] members are skipped; enums are written by name; a
	/// JSON null gives null; unknown JSON members are ignored. Deserializing into a given object
	/// fills that object.
	/// </summary>
	public class fsSerializer
	{
		private static readonly MemberResolver _resolver = new MemberResolver();

		/// <summary>
		/// This stub reads only Serialize64BitIntegerAsString, while FullSerializer also applies
		/// the other fsConfig settings.
		/// </summary>
		public fsConfig Config = new fsConfig();

		public fsResult TrySerialize(Type storageType, object instance, out fsData data)
		{
			try
			{
				data = new fsData(instance == null ? JValue.CreateNull() : JToken.FromObject(instance, CreateJsonSerializer()));
				return fsResult.Success;
			}
			catch (Exception e)
			{
				data = new fsData(null);
				return fsResult.Fail(string.Format("Failed to serialize {0}: {1}", storageType, e.Message));
			}
		}

		public fsResult TryDeserialize<T>(fsData data, ref T instance)
		{
			object result = instance;
			fsResult r = TryDeserialize(data, typeof(T), ref result);
			instance = result != null ? (T)result : default(T);
			return r;
		}

		public fsResult TryDeserialize(fsData data, Type storageType, ref object result)
		{
			try
			{
				JsonSerializer json = CreateJsonSerializer();
				if (result != null && data.token is JObject)
				{
					using (JsonReader reader = data.token.CreateReader())
						json.Populate(reader, result);
				}
				else
				{
					result = data.token.ToObject(storageType, json);
				}
				return fsResult.Success;
			}
			catch (Exception e)
			{
				return fsResult.Fail(string.Format("Failed to deserialize {0}: {1}", storageType, e.Message));
			}
		}

		private JsonSerializer CreateJsonSerializer()
		{
			var settings = new JsonSerializerSettings {
				ContractResolver = _resolver,
				NullValueHandling = NullValueHandling.Include,
				MissingMemberHandling = MissingMemberHandling.Ignore,
				ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
				DateParseHandling = DateParseHandling.None
			};
			settings.Converters.Add(new StringEnumConverter());
			if (Config.Serialize64BitIntegerAsString)
				settings.Converters.Add(new Int64AsStringConverter());
			return JsonSerializer.Create(settings);
		}

		/// <summary>Picks the members FullSerializer would.</summary>
		private class MemberResolver : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				var members = new List<MemberInfo>();
				const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
				for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
				{
					foreach (FieldInfo field in t.GetFields(flags | BindingFlags.DeclaredOnly))
					{
						if (Ignored(field) || field.IsDefined(typeof(NonSerializedAttribute), true) || field.IsDefined(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute), false))
							continue;
						if (field.IsPublic || field.IsDefined(typeof(UnityEngine.SerializeField), true))
							members.Add(field);
					}
					foreach (PropertyInfo property in t.GetProperties(flags | BindingFlags.DeclaredOnly))
					{
						if (Ignored(property) || property.GetIndexParameters().Length > 0)
							continue;
						MethodInfo getter = property.GetGetMethod(false);
						MethodInfo setter = property.GetSetMethod(false);
						if (getter != null && setter != null && members.All(m => m.Name != property.Name))
							members.Add(property);
					}
				}
				return members;
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty property = base.CreateProperty(member, memberSerialization);
				property.Readable = true;
				property.Writable = true;
				return property;
			}

			private static bool Ignored(MemberInfo member)
			{
				return member.IsDefined(typeof(fsIgnoreAttribute), true);
			}
		}

		/// <summary>Writes long/ulong as strings; reads them from strings or numbers.</summary>
		private class Int64AsStringConverter : JsonConverter
		{
			public override bool CanConvert(Type objectType)
			{
				Type t = Nullable.GetUnderlyingType(objectType) ?? objectType;
				return t == typeof(long) || t == typeof(ulong);
			}

			public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
			{
				writer.WriteValue(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
			}

			public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
			{
				if (reader.TokenType == JsonToken.Null)
					return Nullable.GetUnderlyingType(objectType) != null ? null : Activator.CreateInstance(objectType);
				Type t = Nullable.GetUnderlyingType(objectType) ?? objectType;
				string text = Convert.ToString(reader.Value, System.Globalization.CultureInfo.InvariantCulture);
				if (t == typeof(ulong))
					return ulong.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
				return long.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
			}
		}
	}
}
