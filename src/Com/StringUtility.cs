/*
 * Holds string helpers for normalising path separators and splitting a delimited string into a
 * list of strings.
 */
using System.Collections.Generic;

namespace Com
{
    public static class StringUtility
    {

        /// <summary>
        ///  路径修正成 Asset/Test/Test 的格式 /** 结尾不要/
        /// </summary>
        /// <returns>修整后的路径</returns>
        /// <param name="str">路径文件.</param>
        public static string StandardisePathWithoutSlash(string str)
        {
            if (string.IsNullOrEmpty(str))
                return null;

            // Backslashes become forward slashes first, so "a\\b\\" ends as "a/b"; a string made
            // only of slashes ends as "".
            str = str.Replace('\\', '/');
            while (str.Length > 0 && str[str.Length - 1] == '/')
            {
                str = str.Remove(str.Length - 1);
            }
            return str;
        }

        /// <summary>
        /// 字符串转ListString
        /// </summary>
        public static List<string> String2ListString(string value, string splitter = ";")
        {
            var result = new List<string>();
            if (string.IsNullOrEmpty(value) || splitter == null)
                return result;

            // Only the first character of splitter is used, and empty parts stay, so "a;b;;c"
            // gives four items, one of them empty.
            string[] strs = value.Split(splitter[0]);
            for (int i = 0; i < strs.Length; i++)
            {
                result.Add(strs[i]);
            }

            return result;
        }

        /// <summary>
        /// 字符串转ListString
        /// </summary>
        static ParamReader m_BaseParamReader = new ParamReader();
        /// <summary>
        /// Splits with the static m_BaseParamReader, using the first character of splitter as the
        /// separator. result is cleared first, even when value or splitter is empty.
        /// </summary>
        public static void ToListString(string value, List<string> result,
            string splitter = ";", bool ignoreEmpty = false)
        {
            if (result == null)
                return;

            result.Clear();

            if (string.IsNullOrEmpty(value) || string.IsNullOrEmpty(splitter))
            {
                return;
            }

            m_BaseParamReader.SetStr(value, splitter[0]);

            // Count is taken once before the loop, so exactly that many strings are read; with
            // ignoreEmpty, empty ones are read but not added.
            var max = m_BaseParamReader.Count();
            for (int i = 0; i < max; i++)
            {
                var itemStr = m_BaseParamReader.ReadString();
                if (ignoreEmpty && string.IsNullOrEmpty(itemStr))
                    continue;
                result.Add(itemStr);
            }

        }


    }
}
