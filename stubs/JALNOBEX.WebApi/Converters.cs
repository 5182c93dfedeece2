// Stand-in for the maker's JALNOBEX.WebApi library (namespace JALNOBEX.WebApi.Converters): the JSON
// converter that 007_JALNOBEXAppServerTypes puts on its data contracts, and its two ignore markers.
// It takes the server's view: what it writes is a response, what it reads is a request.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Serialization;
using JALNOBEX.Common;
using JALNOBEX.Common.Converters.Json;
using JALNOBEX.WebApi.Attributes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JALNOBEX.WebApi.Converters
{
    /// <summary>The member is not taken from a request.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class RequestIgnoreAttribute : Attribute
    {
    }

    /// <summary>The member is left out of a response.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class ResponseIgnoreAttribute : Attribute
    {
    }

    /// <summary>
    /// Writes a type's data members (all public properties where the type has no [DataContract]),
    /// enums by name and [FlagsArray] enums as arrays of flag names. Reads an abstract or polymorphic
    /// base as the concrete type its discriminator names (the enum member a subclass overrides with
    /// one [EnumSpecificValues] value, which is also what it writes for that member), or through the
    /// base's own static Create(JToken) where it has one.
    /// </summary>
    public class WebApiConverter : JsonConverter
    {
        private static readonly ConcurrentDictionary<Type, Type[]> subTypes = new ConcurrentDictionary<Type, Type[]>();

        public override bool CanConvert(Type objectType)
        {
            return true;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            foreach (PropertyInfo property in GetMembers(value.GetType()))
            {
                if (property.GetGetMethod() == null || FindAttribute<ResponseIgnoreAttribute>(property) != null)
                    continue;
                writer.WritePropertyName(property.Name);
                WriteValue(writer, GetDiscriminatorValue(property) ?? property.GetValue(value, null), serializer);
            }
            writer.WriteEndObject();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;
            JObject json = JObject.Load(reader);

            MethodInfo create = objectType.GetMethod("Create", BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly, null, new[] { typeof(JToken) }, null);
            if (create != null && objectType.IsAssignableFrom(create.ReturnType))
            {
                try
                {
                    return create.Invoke(null, new object[] { json });
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    throw;
                }
            }

            Type type = GetConcreteType(objectType, json);
            object result = Activator.CreateInstance(type, true);
            foreach (PropertyInfo property in GetMembers(type))
            {
                if (property.GetSetMethod() == null || FindAttribute<RequestIgnoreAttribute>(property) != null)
                    continue;
                JToken token = json.GetValue(property.Name, StringComparison.OrdinalIgnoreCase);
                if (token == null || (token.Type == JTokenType.Null && property.PropertyType.IsValueType && Nullable.GetUnderlyingType(property.PropertyType) == null))
                    continue;
                property.SetValue(result, ReadValue(token, property.PropertyType, serializer), null);
            }
            return result;
        }

        /// <summary>The data members of a type, base class members first.</summary>
        private static IEnumerable<PropertyInfo> GetMembers(Type type)
        {
            bool dataContract = type.IsDefined(typeof(DataContractAttribute), false);
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.GetIndexParameters().Length == 0)
                .Where(p => !dataContract || FindAttribute<DataMemberAttribute>(p) != null)
                .OrderBy(p => dataContract ? FindAttribute<DataMemberAttribute>(p).Order : 0)
                .ThenBy(p => Depth(p.GetAccessors(true)[0].GetBaseDefinition().DeclaringType));
        }

        private static int Depth(Type type)
        {
            int depth = 0;
            for (; type != null; type = type.BaseType)
                depth++;
            return depth;
        }

        /// <summary>An attribute on the property or on a property it overrides.</summary>
        private static T FindAttribute<T>(PropertyInfo property) where T : Attribute
        {
            for (PropertyInfo p = property; p != null; p = GetOverridden(p))
            {
                T attribute = (T)Attribute.GetCustomAttribute(p, typeof(T), false);
                if (attribute != null)
                    return attribute;
            }
            return null;
        }

        private static PropertyInfo GetOverridden(PropertyInfo property)
        {
            MethodInfo accessor = property.GetAccessors(true)[0];
            if (accessor.GetBaseDefinition() == accessor)
                return null;
            for (Type type = property.DeclaringType.BaseType; type != null; type = type.BaseType)
            {
                PropertyInfo p = type.GetProperty(property.Name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (p != null)
                    return p;
            }
            return null;
        }

        /// <summary>
        /// The loaded subclass whose discriminator (an enum property of the base that the subclass
        /// overrides with a single [EnumSpecificValues] value) matches the JSON; else the type itself.
        /// </summary>
        private static Type GetConcreteType(Type objectType, JObject json)
        {
            foreach (Type candidate in subTypes.GetOrAdd(objectType, FindSubTypes))
            {
                foreach (PropertyInfo property in candidate.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    object discriminator = GetDiscriminatorValue(property);
                    if (discriminator == null || !objectType.GetProperties().Any(p => p.Name == property.Name))
                        continue;
                    JToken token = json.GetValue(property.Name, StringComparison.OrdinalIgnoreCase);
                    if (token != null && token.Type != JTokenType.Null && ReadEnum(token, property.PropertyType).Equals(discriminator))
                        return candidate;
                }
            }
            if (objectType.IsAbstract)
                throw new JsonSerializationException(string.Format("The JSON names no concrete type of {0}.", objectType.FullName));
            return objectType;
        }

        /// <summary>
        /// The one value a subclass gives a base class's enum member that it overrides with a single
        /// [EnumSpecificValues] value: the subclass's discriminator, which it always writes. Else null.
        /// </summary>
        private static object GetDiscriminatorValue(PropertyInfo property)
        {
            EnumSpecificValuesAttribute values = (EnumSpecificValuesAttribute)Attribute.GetCustomAttribute(property, typeof(EnumSpecificValuesAttribute), false);
            if (values == null || values.Values.Length != 1 || !property.PropertyType.IsEnum || GetOverridden(property) == null)
                return null;
            return values.Values[0];
        }

        private static Type[] FindSubTypes(Type baseType)
        {
            return AssemblyLoader.GetAssignableTypes(baseType).Where(t => t != baseType && !t.IsAbstract).ToArray();
        }

        private static void WriteValue(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                writer.WriteNull();
            }
            else if (value is Enum)
            {
                WriteEnum(writer, (Enum)value);
            }
            else if (value is Array && value.GetType().GetElementType().IsEnum)
            {
                writer.WriteStartArray();
                foreach (Enum item in (Array)value)
                    WriteEnum(writer, item);
                writer.WriteEndArray();
            }
            else
            {
                serializer.Serialize(writer, value);
            }
        }

        private static void WriteEnum(JsonWriter writer, Enum value)
        {
            Type enumType = value.GetType();
            if (enumType.IsDefined(typeof(FlagsArrayAttribute), false))
            {
                long bits = Convert.ToInt64(value);
                writer.WriteStartArray();
                foreach (FieldInfo field in enumType.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    long flag = Convert.ToInt64(field.GetValue(null));
                    if (flag != 0 && (bits & flag) == flag)
                        writer.WriteValue(field.Name);
                }
                writer.WriteEndArray();
            }
            else if (Enum.IsDefined(enumType, value) || enumType.IsDefined(typeof(FlagsAttribute), false))
                writer.WriteValue(value.ToString());
            else
                writer.WriteValue(Convert.ToInt64(value));
        }

        private static object ReadValue(JToken token, Type type, JsonSerializer serializer)
        {
            Type enumType = Nullable.GetUnderlyingType(type) ?? type;
            if (enumType.IsEnum)
                return token.Type == JTokenType.Null ? null : ReadEnum(token, enumType);
            if (type.IsArray && type.GetElementType().IsEnum && token.Type == JTokenType.Array)
            {
                Array result = Array.CreateInstance(type.GetElementType(), token.Count());
                int i = 0;
                foreach (JToken item in token)
                    result.SetValue(ReadEnum(item, type.GetElementType()), i++);
                return result;
            }
            return token.ToObject(type, serializer);
        }

        /// <summary>An enum from its name, its number or an array of flag names.</summary>
        private static object ReadEnum(JToken token, Type enumType)
        {
            if (token.Type == JTokenType.Array)
            {
                long bits = 0;
                foreach (JToken item in token)
                {
                    FieldInfo field = enumType.GetField((string)item, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
                    if (field == null)
                        throw new JsonSerializationException(string.Format("'{0}' is no {1} flag.", item, enumType.Name));
                    bits |= Convert.ToInt64(field.GetValue(null));
                }
                return Enum.ToObject(enumType, bits);
            }
            if (token.Type == JTokenType.String)
                return Enum.Parse(enumType, (string)token, true);
            return Enum.ToObject(enumType, token.ToObject<long>());
        }
    }
}
