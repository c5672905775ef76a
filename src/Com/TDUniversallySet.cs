/*
 * Keeps one record's fields by name, filled from a data stream reader and read back through typed
 * getters with caller-supplied defaults. ReadData takes the next field's type from the reader and
 * consumes a value of that type, so calls must follow the stream's field order. Fields of a type
 * it cannot store are skipped and stay absent. A getter returns its default only when the name is
 * absent; a present entry's member is returned with no check of the type it was read as.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Com {
    // 自定义数据集
    public class TDUniversallySet {
        /// <summary>
        /// Shared set created with no fields; while it stays empty every getter returns its
        /// default.
        /// </summary>
        public static readonly TDUniversallySet empty = new TDUniversallySet();

        Dictionary<string, TDUniversally.FieldData> m_DataDict = new Dictionary<string, TDUniversally.FieldData>();    //字段名-字段值

        /// <summary>
        /// The first read of a name wins. A repeated name reads nothing from dataReader, so the stream
        /// is not advanced for that field.
        /// </summary>
        public void ReadData(IDataStreamReader dataReader, string fieldName) {
            if (!m_DataDict.ContainsKey(fieldName)) {
                // The reader reports the next field's type, and that type picks the Read call;
                // e.g. an Int field stores ReadInt's result under fieldName.
                switch (dataReader.NextFiledType()) {
                    case FieldType.Bool:
                        m_DataDict.Add(fieldName, new TDUniversally.FieldData(dataReader.ReadBool()));
                        break;
                    case FieldType.Int:
                        m_DataDict.Add(fieldName, new TDUniversally.FieldData(dataReader.ReadInt()));
                        break;
                    case FieldType.Int64:
                        m_DataDict.Add(fieldName, new TDUniversally.FieldData(dataReader.ReadInt64()));
                        break;
                    case FieldType.Float:
                        m_DataDict.Add(fieldName, new TDUniversally.FieldData(dataReader.ReadFloat()));
                        break;
                    case FieldType.String:
                        m_DataDict.Add(fieldName, new TDUniversally.FieldData(dataReader.ReadString()));
                        break;
                    case FieldType.Vector2:
                        m_DataDict.Add(fieldName, new TDUniversally.FieldData(dataReader.ReadVector2()));
                        break;
                    case FieldType.Vector3:
                        m_DataDict.Add(fieldName, new TDUniversally.FieldData(dataReader.ReadVector3()));
                        break;
                    // Other types are skipped so the reader moves past the field and the next call
                    // starts at the following one; the name stays absent, so getters give their
                    // defaults for it.
                    default:
                        dataReader.SkipField();
                        break;
                }
            }
        }

        /// <summary>
        /// The default comes back only for a name never read or skipped; for a stored name the
        /// boolVal member is returned whatever type was read.
        /// </summary>
        public bool GetBool(string fieldName, bool defaultValue = false) {
            if (m_DataDict.TryGetValue(fieldName, out var data)) {
                return data.boolVal;
            }
            return defaultValue;
        }

        public int GetInt(string fieldName, int defaultValue = 0) {
            if (m_DataDict.TryGetValue(fieldName, out var data)) {
                return data.intVal;
            }
            return defaultValue;
        }

        public long GetInt64(string fieldName, long defaultValue = 0) {
            if (m_DataDict.TryGetValue(fieldName, out var data)) {
                return data.longVal;
            }
            return defaultValue;
        }

        public float GetFloat(string fieldName, float defaultValue = 0f) {
            if (m_DataDict.TryGetValue(fieldName, out var data)) {
                return data.floatVal;
            }
            return defaultValue;
        }

        public Vector2 GetVector2(string fieldName, Vector2 defaultValue = default(Vector2)) {
            if (m_DataDict.TryGetValue(fieldName, out var data)) {
                return data.vector2Val;
            }

            return defaultValue;
        }

        public Vector3 GetVector3(string fieldName, Vector3 defaultValue = default(Vector3)) {
            if (m_DataDict.TryGetValue(fieldName, out var data)) {
                return data.vector3Val;
            }
            return defaultValue;
        }

        /// <summary>
        /// The default is the empty string rather than null, so a missing field still yields a
        /// usable string.
        /// </summary>
        public string GetString(string fieldName, string defaultValue = "") {
            if (m_DataDict.TryGetValue(fieldName, out var data)) {
                return data.stringVal;
            }
            return defaultValue;
        }
    }
}
