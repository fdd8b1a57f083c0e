using System;
using System.ComponentModel;
using System.Reflection;

namespace Belmebex.Utilities
{
    /// <summary>
    /// Helpers for enumerations: display text from [Description] attributes and bit masks.
    /// </summary>
    public static class EnumUtilities
    {
        /// <summary>
        /// ORs together every value the enumeration declares, e.g. values 0, 1 and 8 give 9.
        /// </summary>
        public static int GetAllValuesMask(Type enumType)
        {
            long mask = 0;

            foreach (object value in Enum.GetValues(enumType))
            {
                mask |= Convert.ToInt64(value);
            }

            return (int) mask;
        }

        /// <summary>
        /// The text of the value's [Description] attribute; a value without one, or a value that is
        /// not a declared member (e.g. a combination of flags), gives its name from ToString().
        /// </summary>
        public static string GetEnumDescription(Enum value)
        {
            FieldInfo field = value.GetType().GetField(value.ToString());

            if (field != null)
            {
                var attribute = (DescriptionAttribute) Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
                if (attribute != null)
                    return attribute.Description;
            }

            return value.ToString();
        }
    }
}
