// Stand-in for Odin Serializer (Sirenix.Serialization), written to run the game's scripts without the real package.
using System;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using UnityEngine;

namespace Sirenix.Serialization
{
    public enum DataFormat { Binary = 0, JSON = 1, Nodes = 2 }

    public interface IExternalStringReferenceResolver
    {
        IExternalStringReferenceResolver NextResolver { get; set; }
        bool CanReference(object value, out string id);
        bool TryResolveReference(string id, out object value);
    }

    public sealed class SerializationContext
    {
        public IExternalStringReferenceResolver StringReferenceResolver { get; set; }
    }

    public sealed class DeserializationContext
    {
        public IExternalStringReferenceResolver StringReferenceResolver { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class OdinSerializeAttribute : Attribute { }

    // Every format is written as UTF-8 JSON here.
    public static class SerializationUtility
    {
        /// <summary>
        /// The format argument is ignored, so data Odin wrote in its binary format can't be read
        /// back through this stub.
        /// </summary>
        public static byte[] SerializeValue<T>(T value, DataFormat format, SerializationContext context = null)
            => JsonSerializer.SerializeToUtf8Bytes(value, Options(context?.StringReferenceResolver));

        // As Odin: data that can't be read is logged as an error and gives the default value.
        public static T DeserializeValue<T>(byte[] bytes, DataFormat format, DeserializationContext context = null)
        {
            try { return JsonSerializer.Deserialize<T>(bytes, Options(context?.StringReferenceResolver)); }
            catch (JsonException e) { Debug.LogError(e.Message); return default; }
        }

        static JsonSerializerOptions Options(IExternalStringReferenceResolver resolver)
        {
            // Unlike Odin, no type names or shared references are written: a field holding a
            // derived type is read back as the declared type, or fails if that type is abstract,
            // and an object referenced twice comes back as two copies.
            var options = new JsonSerializerOptions
            {
                IncludeFields = true,
                WriteIndented = true,
                TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { FieldsOnly } },
            };
            options.Converters.Add(new ScriptableObjectConverterFactory(resolver));
            return options;
        }

        // Keeps what Unity/Odin would serialize: public fields, [SerializeField]/[OdinSerialize] fields and [OdinSerialize] properties.
        static void FieldsOnly(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) return;
            for (int i = info.Properties.Count - 1; i >= 0; i--)
            {
                var member = info.Properties[i].AttributeProvider as MemberInfo;
                bool keep = member is FieldInfo f ? !f.IsNotSerialized : member != null && member.IsDefined(typeof(OdinSerializeAttribute), true);
                if (!keep) info.Properties.RemoveAt(i);
            }
            for (var t = info.Type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsDefined(typeof(SerializeField), true) && !f.IsDefined(typeof(OdinSerializeAttribute), true)) continue;
                    var p = info.CreateJsonPropertyInfo(f.FieldType, f.Name);
                    var field = f;
                    p.Get = o => field.GetValue(o);
                    p.Set = (o, v) => field.SetValue(o, v);
                    info.Properties.Add(p);
                }
            }
        }
    }

    sealed class ScriptableObjectConverterFactory : JsonConverterFactory
    {
        readonly IExternalStringReferenceResolver resolver;
        public ScriptableObjectConverterFactory(IExternalStringReferenceResolver resolver) { this.resolver = resolver; }

        public override bool CanConvert(Type t) => typeof(ScriptableObject).IsAssignableFrom(t);

        public override JsonConverter CreateConverter(Type t, JsonSerializerOptions options)
            => (JsonConverter)Activator.CreateInstance(typeof(Converter<>).MakeGenericType(t), resolver);

        sealed class Converter<T> : JsonConverter<T> where T : ScriptableObject
        {
            readonly IExternalStringReferenceResolver resolver;
            public Converter(IExternalStringReferenceResolver resolver) { this.resolver = resolver; }
            public override bool HandleNull => true;

            public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options)
            {
                if (value != null)
                    for (var r = resolver; r != null; r = r.NextResolver)
                        if (r.CanReference(value, out var id)) { writer.WriteStringValue(id); return; }
                writer.WriteNullValue();
            }

            public override T Read(ref Utf8JsonReader reader, Type t, JsonSerializerOptions options)
            {
                if (reader.TokenType != JsonTokenType.String) { reader.Skip(); return null; }
                var id = reader.GetString();
                for (var r = resolver; r != null; r = r.NextResolver)
                    if (r.TryResolveReference(id, out var value)) return value as T;
                return null;
            }
        }
    }
}
