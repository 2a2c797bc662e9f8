// Shared rules of the Delta.IO.XmlSerializer and XmlDeserializer stand-ins: element and attribute
// names, which members are written and how simple values become text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Delta.IO
{
    internal static class XmlFormat
    {
        public const string Root = "Object";
        public const string Null = "null";
        public const string TypeAttr = "type";
        public const string Id = "id";
        public const string Ref = "ref";
        public const string Length = "length";
        public const string Item = "Item";
        public const string Entry = "Entry";
        public const string Key = "Key";
        public const string Value = "Value";

        public static bool IsSimple(Type type)
        {
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
                || type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(Guid) || type == typeof(byte[]);
        }

        public static string ToText(object value)
        {
            if (value is byte[])
            {
                return Convert.ToBase64String((byte[])value);
            }
            if (value is DateTime)
            {
                return ((DateTime)value).ToString("o", CultureInfo.InvariantCulture);
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public static object FromText(string text, Type type)
        {
            if (type == typeof(string)) return text;
            if (type == typeof(byte[])) return Convert.FromBase64String(text);
            if (type.IsEnum) return Enum.Parse(type, text);
            if (type == typeof(DateTime)) return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            if (type == typeof(TimeSpan)) return TimeSpan.Parse(text, CultureInfo.InvariantCulture);
            if (type == typeof(Guid)) return new Guid(text);
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        public static string TypeName(Type type)
        {
            return type.AssemblyQualifiedName;
        }

        public static Type FindType(string name)
        {
            Type type = Type.GetType(name);
            if (type == null)
            {
                string fullName = name.Split(',')[0];
                type = AppDomain.CurrentDomain.GetAssemblies().Select(x => x.GetType(fullName)).FirstOrDefault(x => x != null);
            }
            if (type == null)
            {
                throw new TypeLoadException(name);
            }
            return type;
        }

        public static Type ElementType(Type listType)
        {
            if (listType.IsArray) return listType.GetElementType();
            Type list = listType.GetInterfaces().Concat(new[] { listType }).FirstOrDefault(x => x.IsGenericType && x.GetGenericTypeDefinition() == typeof(IList<>));
            return list != null ? list.GetGenericArguments()[0] : typeof(object);
        }

        public static Type[] DictionaryTypes(Type dictionaryType)
        {
            Type dictionary = dictionaryType.GetInterfaces().Concat(new[] { dictionaryType }).FirstOrDefault(x => x.IsGenericType && x.GetGenericTypeDefinition() == typeof(IDictionary<,>));
            return dictionary != null ? dictionary.GetGenericArguments() : new[] { typeof(object), typeof(object) };
        }

        /// <summary>
        /// Public read/write properties and public fields, less those carrying the ignored
        /// attribute or [NonSerialized], delegates, and members typed as an interface or a
        /// collection of interfaces (observer lists: wiring to the running program, not data).
        /// </summary>
        public static IEnumerable<MemberInfo> Members(Type type, Type ignoredAttribute)
        {
            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0
                    && property.GetGetMethod() != null && IsData(property, property.PropertyType, ignoredAttribute))
                {
                    yield return property;
                }
            }
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!field.IsNotSerialized && IsData(field, field.FieldType, ignoredAttribute))
                {
                    yield return field;
                }
            }
        }

        private static bool IsData(MemberInfo member, Type type, Type ignoredAttribute)
        {
            if (ignoredAttribute != null && member.IsDefined(ignoredAttribute, true))
            {
                return false;
            }
            if (typeof(Delegate).IsAssignableFrom(type) || type == typeof(IntPtr) || typeof(Type).IsAssignableFrom(type))
            {
                return false;
            }
            Type element = typeof(IEnumerable).IsAssignableFrom(type) && type != typeof(string) ? ElementType(type) : type;
            return !(type.IsInterface && !typeof(IEnumerable).IsAssignableFrom(type)) && !element.IsInterface;
        }

        public static MemberInfo FindMember(Type type, string name)
        {
            return (MemberInfo)type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance) ?? type.GetField(name, BindingFlags.Public | BindingFlags.Instance);
        }

        public static Type MemberType(MemberInfo member)
        {
            return member is PropertyInfo ? ((PropertyInfo)member).PropertyType : ((FieldInfo)member).FieldType;
        }

        public static object GetValue(MemberInfo member, object target)
        {
            return member is PropertyInfo ? ((PropertyInfo)member).GetValue(target, null) : ((FieldInfo)member).GetValue(target);
        }

        public static void SetValue(MemberInfo member, object target, object value)
        {
            if (member is PropertyInfo)
            {
                ((PropertyInfo)member).SetValue(target, value, null);
            }
            else
            {
                ((FieldInfo)member).SetValue(target, value);
            }
        }

        /// <summary>
        /// Compares objects by identity, so each object is written once.
        /// </summary>
        public class ReferenceComparer : IEqualityComparer<object>
        {
            public new bool Equals(object x, object y)
            {
                return ReferenceEquals(x, y);
            }

            public int GetHashCode(object obj)
            {
                return RuntimeHelpers.GetHashCode(obj);
            }
        }
    }
}
