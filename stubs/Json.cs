// Stand-in for the JsonFx and MiniJSON libraries: the calls the code makes, handed on to Newtonsoft.Json.
using System;
using System.Collections;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace JsonFx.Json {
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public sealed class JsonIgnore : Attribute {}

	public class JsonDeserializationException : Exception {
		public JsonDeserializationException(string message, Exception inner) : base(message, inner) {}
	}

	public static class JsonReader {
		class Resolver : DefaultContractResolver {
			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization serialization) {
				var p = base.CreateProperty(member, serialization);
				if (member.GetCustomAttribute<JsonIgnore>() != null) p.Ignored = true;
				return p;
			}
		}
		static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new Resolver() };

		public static T Deserialize<T>(string value) {
			try { return JsonConvert.DeserializeObject<T>(value, settings); }
			catch (JsonException e) { throw new JsonDeserializationException(e.Message, e); }
		}
	}
}

public static class MiniJSON {
	public static string jsonEncode(object json) { return JsonConvert.SerializeObject(json); }

	internal static object Plain(JToken token) {
		if (token is JArray) { var list = new ArrayList(); foreach (var t in token) list.Add(Plain(t)); return list; }
		if (token is JObject) { var table = new Hashtable(); foreach (var p in (JObject)token) table[p.Key] = Plain(p.Value); return table; }
		return ((JValue)token).Value;
	}
}

public static class MiniJSONExtensions {
	/// <summary>The array that the string holds, or null when it holds none.</summary>
	public static ArrayList arrayListFromJson(this string json) {
		try { return MiniJSON.Plain(JToken.Parse(json)) as ArrayList; } catch (JsonException) { return null; }
	}
}
