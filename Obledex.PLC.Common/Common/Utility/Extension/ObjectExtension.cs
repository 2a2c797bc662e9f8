using System.Collections.Generic;

namespace Obledex.PLC.Common.Utility.Extension
{
    /// <summary>
    /// Reading and writing properties by name, and the next free Id of a table.
    /// </summary>
    public static class ObjectExtension
    {
        public static bool IsNull(this object source)
        {
            return source == null;
        }

        public static bool NotNull(this object source)
        {
            return source != null;
        }

        /// <summary>The object as T, or null when it is no T.</summary>
        public static T As<T>(this object source) where T : class
        {
            return source as T;
        }

        public static object GetPropertyValue(this object source, string propertyName)
        {
            return source.GetType().GetProperty(propertyName)?.GetValue(source);
        }

        public static void SetPropertyValue(this object source, string propertyName, object value)
        {
            source.GetType().GetProperty(propertyName)?.SetValue(source, value);
        }

        /// <summary>
        /// One more than the highest Id of the rows (1 for an empty table).
        /// </summary>
        public static int GetAutoId<T>(this List<T> rows)
        {
            var idProperty = typeof(T).GetProperty("Id");
            var max = 0;
            foreach (var row in rows)
            {
                var id = (int)idProperty.GetValue(row);
                if (id > max)
                {
                    max = id;
                }
            }
            return max + 1;
        }
    }
}
