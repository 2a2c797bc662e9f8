using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;

namespace Obledex.PLC.Common.Utility.Extension
{
    /// <summary>
    /// Enum helpers: the keyword that a description file writes for a value, display names and
    /// conversions.
    /// </summary>
    public static class EnumExtension
    {
        /// <summary>
        /// Keyword that a file writes for an enum value, where it differs from the value's name.
        /// </summary>
        [AttributeUsage(AttributeTargets.Field)]
        public sealed class PrimaryKeywordAttribute : Attribute
        {
            public PrimaryKeywordAttribute(string keyword)
            {
                Keyword = keyword;
            }

            public string Keyword { get; }
        }

        /// <summary>
        /// The value's keyword; a value without one gives its name.
        /// </summary>
        public static string GetPrimaryKeyword(this System.Enum value)
        {
            var field = GetFields(value).FirstOrDefault(x => x.GetCustomAttribute<PrimaryKeywordAttribute>() != null);
            return field?.GetCustomAttribute<PrimaryKeywordAttribute>().Keyword ?? value.ToString();
        }

        /// <summary>
        /// The value of T whose keyword (or name) equals the text, ignoring case. Throws
        /// ArgumentException when no value matches.
        /// </summary>
        public static T GetEnumValueFromPrimaryKeyword<T>(this string keyword) where T : struct
        {
            var text = keyword?.Trim() ?? string.Empty;
            var fields = typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static);
            var field = fields.FirstOrDefault(x => string.Equals(x.GetCustomAttribute<PrimaryKeywordAttribute>()?.Keyword, text, StringComparison.OrdinalIgnoreCase))
                        ?? fields.FirstOrDefault(x => string.Equals(x.Name, text, StringComparison.OrdinalIgnoreCase));
            if (field == null)
            {
                throw new ArgumentException($"\"{keyword}\" is no keyword of {typeof(T).Name}.");
            }
            return (T)field.GetValue(null);
        }

        /// <summary>
        /// The value's display name; a value without one gives its name.
        /// </summary>
        public static string GetDisplayName(this System.Enum value)
        {
            var field = GetFields(value).FirstOrDefault(x => x.GetCustomAttribute<DisplayAttribute>() != null);
            return field?.GetCustomAttribute<DisplayAttribute>().GetName() ?? value.ToString();
        }

        /// <summary>
        /// Every value of T, in declared order.
        /// </summary>
        public static List<T> GetEnumList<T>() where T : struct
        {
            return System.Enum.GetValues(typeof(T)).Cast<T>().ToList();
        }

        /// <summary>
        /// Converts a name, a display name, a value of another enum (by name or display name) or a
        /// number into T. Throws ArgumentException when a text matches no value.
        /// </summary>
        public static T ChangeToEnum<T>(this object value) where T : struct
        {
            var text = value is System.Enum other ? other.ToString() : value as string;
            if (text == null)
            {
                return (T)System.Enum.ToObject(typeof(T), Convert.ToInt64(value));
            }
            // A number that does not fit T's underlying type throws OverflowException. A negative
            // 16-bit field value (ToInt16) stands for the value with the same 16 bits, e.g. -1 for 0xFFFF.
            if (long.TryParse(text.Trim(), out var number))
            {
                if (number < 0 && number >= short.MinValue && !System.Enum.IsDefined(typeof(T), Convert.ChangeType(number, System.Enum.GetUnderlyingType(typeof(T))))
                    && System.Enum.IsDefined(typeof(T), Convert.ChangeType(number & 0xFFFF, System.Enum.GetUnderlyingType(typeof(T)))))
                {
                    number &= 0xFFFF;
                }
                return (T)System.Enum.ToObject(typeof(T), Convert.ChangeType(number, System.Enum.GetUnderlyingType(typeof(T))));
            }
            if (System.Enum.TryParse(text.Trim(), true, out T result))
            {
                return result;
            }
            if (value is System.Enum otherEnum)
            {
                text = otherEnum.GetDisplayName();
            }
            foreach (var field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (string.Equals(field.GetCustomAttribute<DisplayAttribute>()?.GetName(), text.Trim(), StringComparison.OrdinalIgnoreCase))
                {
                    return (T)field.GetValue(null);
                }
            }
            throw new ArgumentException($"\"{text}\" is no value of {typeof(T).Name}.");
        }

        /// <summary>
        /// The value's number as a 16-bit field: its low 16 bits as a short (0xFFFF is -1).
        /// </summary>
        public static short ToInt16(this System.Enum value)
        {
            return unchecked((short)Convert.ToInt64(value));
        }

        private static IEnumerable<FieldInfo> GetFields(System.Enum value)
        {
            // Aliases share one value, so every field that holds the value is looked at.
            return value.GetType().GetFields(BindingFlags.Public | BindingFlags.Static).Where(x => x.GetValue(null).Equals(value));
        }
    }
}
