using System;
using System.Collections.Generic;

namespace Com
{
    /// <summary>
    /// String extensions and safe accessors.
    /// </summary>
    public static class HelperExtend
    {
        /// <summary>
        /// string.Format that never throws: a bad format or missing argument gives the format
        /// itself with the arguments appended.
        /// </summary>
        public static string SafeFormat(this string format, params object[] args)
        {
            if (format == null) return string.Empty;
            if (args == null) return format;
            try
            {
                return string.Format(format, args);
            }
            catch (FormatException)
            {
                return format + " " + string.Join(" ", args);
            }
        }

        public static bool IsNullOrEmpty(this string s)
        {
            return string.IsNullOrEmpty(s);
        }

        /// <summary>
        /// A config string names something unless it is empty, blank or "0" (the tables' none).
        /// </summary>
        public static bool IsConfigStringValid(this string s)
        {
            return !string.IsNullOrWhiteSpace(s) && s != "0";
        }

        /// <summary>
        /// The string as an int; 0 when it is not one.
        /// </summary>
        public static int ToInt(this string s)
        {
            int value;
            int.TryParse(s, out value);
            return value;
        }

        public static T SafeGetData<T>(List<T> list, int index)
        {
            if (list == null || index < 0 || index >= list.Count) return default(T);
            return list[index];
        }
    }
}
