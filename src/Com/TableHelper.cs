/*
 * Static helpers for table loading. The string converters parse leniently and fall back to 0,
 * false or a zero vector on bad input. Vectors are read through one shared ParamReader. Stream
 * readers are created over in-memory bytes, and only the first creation is logged.
 */
using System;
using UnityEngine;

namespace Com {
    public static class TableHelper {
        public static string GetTableFilePath(string fileName) {
            // For example, "items" gives "config/items.txt".
            return "config/" + fileName + ".txt";
        }

        public static int ToInt(string value) {
            int val = 0;
            int.TryParse(value, out val);
            return val;
        }

        /// <summary>
        /// Any positive integer string is true, so "1" and "5" give true. Otherwise the text is
        /// tried as "true" or "false", and "0", "-3" and unparseable text give false.
        /// </summary>
        public static bool ToBool(string value) {
            bool val = false;
            int iVal = ToInt(value);
            if (iVal > 0) {
                return true;
            }
            bool.TryParse(value, out val);
            return val;
        }

        public static Int64 ToInt64(string value) {
            Int64 val = 0;
            Int64.TryParse(value, out val);
            return val;
        }

        /// <summary>
        /// Parses with the invariant number format, as table files are written; failure yields 0.
        /// </summary>
        public static float ToFloat(string value) {
            float val = 0;
            float.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out val);
            return val;
        }

        public static Vector2 ToVector2(string pos) {
            // Every call reuses the one static reader, reset here with the new text before the
            // components are read.
            m_BaseParamReader.SetStr(pos, '\0');
            float x = m_BaseParamReader.ReadFloat();
            float y = m_BaseParamReader.ReadFloat();

            return new Vector2(x, y);
        }

        public static Vector3 ToVector3(string pos) {
            m_BaseParamReader.SetStr(pos, '\0');
            float x = m_BaseParamReader.ReadFloat();
            float y = m_BaseParamReader.ReadFloat();
            float z = m_BaseParamReader.ReadFloat();

            return new Vector3(x, y, z);
        }

        static ParamReader m_BaseParamReader = new ParamReader();

        static bool m_IsNeedLogCreateDataStreamReader = true;

        public static IDataStreamReader CreateDataStreamReader(byte[] fileData, string filePath) {
            DumpCreateDataStreamReader("DataStreamReaderXCData", filePath);
            // The path is used only in the one-time log; the reader works on fileData alone.
            return new DataStreamReaderXCData(fileData);
        }

        private static void DumpCreateDataStreamReader(string name, string filePath) {
            if (!m_IsNeedLogCreateDataStreamReader) {
                return;
            }

            // The flag is static and never reset, so only the first reader created in the process
            // is logged.
            m_IsNeedLogCreateDataStreamReader = false;

            Debugger.LogDebugF("CreateDataStreamReader {0} {1}", name, filePath);
        }
    }
}
