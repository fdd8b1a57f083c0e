using System;
using System.Globalization;

namespace Belmebex.Utilities
{
    /// <summary>
    /// Converts values read from the database (reader fields, ExecuteScalar results) or text to
    /// .NET types. Null and DBNull give the type's empty value instead of an error.
    /// </summary>
    public static class OurConvert
    {
        /// <summary>
        /// The value ToDateTime returns for null or DBNull; callers compare against it to tell that
        /// no date was found.
        /// </summary>
        public static readonly DateTime MinimumDateTime = DateTime.MinValue;

        /// <summary>
        /// Null and DBNull give false; text is read as "true"/"false" or as a number, where any
        /// number but 0 is true; other values go through Convert.ToBoolean (non-zero is true).
        /// </summary>
        public static bool ToBoolean(object value)
        {
            if (IsNull(value))
                return false;

            string text = value as string;
            if (text != null)
            {
                bool result;
                if (bool.TryParse(text.Trim(), out result))
                    return result;

                return ToLong(text) != 0;
            }

            return Convert.ToBoolean(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Null and DBNull give <see cref="MinimumDateTime"/>; other values go through
        /// Convert.ToDateTime.
        /// </summary>
        public static DateTime ToDateTime(object value)
        {
            if (IsNull(value))
                return MinimumDateTime;

            return Convert.ToDateTime(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Null and DBNull give Guid.Empty; a Guid is returned as is, a byte array of 16 bytes and
        /// text are converted.
        /// </summary>
        public static Guid ToGuid(object value)
        {
            if (IsNull(value))
                return Guid.Empty;

            if (value is Guid)
                return (Guid) value;

            byte[] bytes = value as byte[];
            if (bytes != null)
                return new Guid(bytes);

            return new Guid(value.ToString());
        }

        /// <summary>
        /// Null, DBNull and blank text give 0; other values go through Convert.ToInt32, so text that
        /// is not a whole number throws.
        /// </summary>
        public static int ToInt(object value)
        {
            if (IsNullOrBlank(value))
                return 0;

            return Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Null, DBNull and blank text give 0; other values go through Convert.ToInt64.
        /// </summary>
        public static long ToLong(object value)
        {
            if (IsNullOrBlank(value))
                return 0;

            return Convert.ToInt64(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Null and DBNull give an empty string; other values go through Convert.ToString with the
        /// invariant culture. Nothing is trimmed.
        /// </summary>
        public static string ToString(object value)
        {
            if (IsNull(value))
                return string.Empty;

            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Null, DBNull and blank text give 0. A negative number keeps its 32-bit pattern (-1 gives
        /// 0xFFFFFFFF), so flags stored in a signed column read back unchanged.
        /// </summary>
        public static uint ToUInt(object value)
        {
            if (IsNullOrBlank(value))
                return 0;

            return unchecked((uint) ToLong(value));
        }

        private static bool IsNull(object value)
        {
            return value == null || value is DBNull;
        }

        private static bool IsNullOrBlank(object value)
        {
            return IsNull(value) || (value is string && string.IsNullOrWhiteSpace((string) value));
        }
    }
}
