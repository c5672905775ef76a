/*
 * Wraps LitJson so that parsing, file input and output, and field lookups give back null, an empty
 * string, zero or a caller default instead of throwing. Each typed query reads one member and
 * catches any exception from the lookup or the cast. QueryListInt and QueryListString read a
 * string field and split it with one static ParamReader shared by both. The file methods log
 * failures through Debugger.LogException and then close the stream.
 */
using System;
using LitJson;
using System.IO;
using System.Text;
using System.Collections.Generic;

namespace Com
{
    public class JsonHelper
    {
        /// <summary>
        /// Returns null for null or empty text without calling the parser, and also returns null
        /// when parsing throws.
        /// </summary>
        public static JsonData SafeGetJsonData(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }
            try
            {
                return JsonMapper.ToObject(text);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// LitJson的转换工具
        /// </summary>
        /// <param name="json">Json.</param>
        public static JsonData TryToObject(string json)
        {
            // Unlike SafeGetJsonData, there is no empty-text check: null, empty or malformed input
            // all rely on the catch and return null.
            try
            {
                return JsonMapper.ToObject(json);
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// 查询字符串
        /// </summary>
        /// <returns>The string.</returns>
        /// <param name="data">Data.</param>
        /// <param name="name">Name.</param>
        public static string QueryString(JsonData data, string name)
        {
            try
            {
                // A null data, a missing key or a value the string cast rejects all throw here and
                // end as string.Empty, so callers cannot tell a missing field from an empty one.
                return (string)data[name];
            }
            catch (Exception)
            {
            }
            return string.Empty;
        }
        /// <summary>
        /// Shared by both list queries, and each call resets it with SetStr before reading, so the
        /// reader keeps no state between calls.
        /// </summary>
        private static ParamReader s_ParamReader = new ParamReader();

        /// <summary>
        /// 写Json文件
        /// </summary>
        /// <param name="data">Data.</param>
        /// <param name="filePath">File path.</param>
        public static void WriteJson2File(JsonData data, string filePath)
        {
            FileStream file = null;
            try
            {
                // FileMode.Create replaces any existing file of the same name.
                file = new FileStream(filePath, FileMode.Create);
                StreamWriter writer = new StreamWriter(file, System.Text.Encoding.UTF8);
                var jsonWriter = new JsonWriter(writer);
                jsonWriter.PrettyPrint = true;
                JsonMapper.ToJson(data, jsonWriter);
                // The writer is closed before the stream so its buffered UTF-8 text is written
                // before the file is released.
                writer.Close();
                file.Close();
            }
            catch (Exception e)
            {
                Debugger.LogException(e);
            }

            // On the failure path the stream may still be open, so it is closed here whether or
            // not the try block finished.
            if (file != null)
            {
                file.Close();
            }
        }

        /// <summary>
        /// 读文件至Json
        /// </summary>
        /// <returns>The file2 json.</returns>
        /// <param name="filePath">File path.</param>
        public static JsonData ReadFile2Json(string filePath)
        {
            FileStream file = null;
            try
            {
                // FileMode.Open throws when the file does not exist; that exception is logged and
                // the method returns null.
                file = new FileStream(filePath, FileMode.Open);
                StreamReader reader = new StreamReader(file, System.Text.Encoding.UTF8);

                JsonReader jsonReader = new JsonReader(reader);
                var data = JsonMapper.ToObject(jsonReader);
                reader.Close();
                file.Close();
                return data;
            }
            catch (Exception e)
            {
                Debugger.LogException(e);
            }

            if (file != null)
            {
                file.Close();
            }
            return null;
        }

        public static int QueryInt(JsonData data, string name)
        {
            try
            {
                // Only int-typed values pass, so a long or a number with a decimal point returns
                // 0, as does a missing key.
                return data[name].IsInt ? (int)data[name] : 0;
            }
            catch (Exception)
            {
            }
            return 0;
        }

        public static long QueryLong(JsonData data, string name)
        {
            try
            {
                // Int values are widened to long; anything else goes through the long cast, and a
                // failure there returns 0L.
                return data[name].IsInt ? (int)data[name] : (long)data[name];
            }
            catch (Exception)
            {
            }
            return 0L;
        }

        public static float QueryFloat(JsonData data, string name)
        {
            try
            {
                // The value goes through the double cast and is then narrowed to float; any value
                // that cast rejects returns 0.
                return (float)(double)data[name];
            }
            catch (Exception)
            {
            }
            return 0;
        }

        public static bool QueryBool(JsonData data, string name, bool defaultValue = false)
        {
            try
            {
                // A missing key or a value the bool cast rejects returns defaultValue instead of
                // throwing.
                return (bool)data[name];
            }
            catch (Exception)
            {
            }
            return defaultValue;
        }

        /// <summary>
        /// 查询单个json数据
        /// </summary>
        /// <param name="data"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static JsonData QueryJsonData(JsonData data, string name)
        {
            // Returns "" rather than null; LitJson converts it to a string-typed JsonData, so
            // callers always get a non-null value.
            if (data == null)
            {
                return "";
            }

            try
            {
                JsonData value = data[name];
                if (value != null)
                {
                    return value;
                }
            }
            catch (Exception)
            {
            }
            return "";
        }

        /// <summary>
        /// 查询单个json数据
        /// </summary>
        /// <param name="data"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static JsonData QueryJsonData(JsonData data, int index)
        {
            if (data == null)
            {
                return "";
            }

            try
            {
                // Looks up by position; an index out of range or a non-array data throws and falls
                // through to the "" result.
                JsonData value = data[index];
                if (value != null)
                {
                    return value;
                }
            }
            catch (Exception)
            {
            }
            return "";
        }

        /// <summary>
        /// 查询整形列表
        /// </summary>
        /// <param name="data">Data.</param>
        /// <param name="name">Name.</param>
        /// <param name="result">Result.</param>
        public static void QueryListInt(JsonData data, string name, List<int> result)
        {
            // A null list is left alone and the field is never read.
            if (result == null)
            {
                return;
            }
            // A missing or non-string field gives string.Empty, and the list is still cleared, so
            // stale entries never survive a failed lookup.
            string srcData = QueryString(data, name);
            result.Clear();
            s_ParamReader.SetStr(srcData, (char)0);
            while (s_ParamReader.HasData())
            {
                // Reads until the reader reports no more data, adding one int per field in the
                // field's order.
                result.Add(s_ParamReader.ReadInt());
            }
        }

        /// <summary>
        /// 查询字符串列表
        /// </summary>
        /// <param name="data">Data.</param>
        /// <param name="name">Name.</param>
        /// <param name="result">Result.</param>
        public static void QueryListString(JsonData data, string name, List<string> result)
        {
            if (result == null)
            {
                return;
            }

            string srcData = QueryString(data, name);
            result.Clear();
            s_ParamReader.SetStr(srcData, (char)0);
            while (s_ParamReader.HasData())
            {
                // Same flow as QueryListInt, but each field is kept as a string.
                result.Add(s_ParamReader.ReadString());
            }
        }
    }
}
