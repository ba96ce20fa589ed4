// Stand-in for JsonFx (JsonFx.Json): JsonReader / JsonWriter hand on to Newtonsoft.Json, public fields by name,
// enums as numbers, members marked [JsonIgnore] skipped.
using System;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace JsonFx.Json
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class JsonIgnoreAttribute : Attribute
    {
    }

    public static class JsonReader
    {
        public static T Deserialize<T>(string s)
        {
            return JsonConvert.DeserializeObject<T>(s, JsonWriter.Settings);
        }
    }

    public static class JsonWriter
    {
        internal static readonly JsonSerializerSettings Settings = new() { ContractResolver = new IgnoreResolver() };

        public static string Serialize(object o)
        {
            return JsonConvert.SerializeObject(o, Settings);
        }

        sealed class IgnoreResolver : DefaultContractResolver
        {
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                if (member.IsDefined(typeof(JsonIgnoreAttribute), true)) p.Ignored = true;
                return p;
            }
        }
    }
}
