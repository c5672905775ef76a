/*
 * Reads a table from a data stream: a header giving row count, column names and field types, then
 * rows read field by field through typed Read calls or by column name through the ReadCurRow
 * calls; GetFieldIndex turns a name-to-index dictionary into indices.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Com
{
    /// <summary>
    /// 数据流读取器接口
    /// </summary>
    public interface IDataStreamReader
    {
        int GetRowCount();

        string[] GetSchemeName();

        FieldType[] GetFieldTypes();

        int[] GetFieldIndex(Dictionary<string, int> fieldSourceMap);

        void CheckFieldMatch(Dictionary<string, int> fieldSourceMap, string tableName);

        int MoreFieldOnRow();

        FieldType NextFiledType();

        void SkipField();

        void ParseDataRowHead();

        void SkipToNextDataRow();

        int GetCurRowDataOffset();

        /// <summary>
        /// Takes a cursor as an int, the same type GetCurRowDataOffset returns.
        /// </summary>
        void BeginDataRow(int cursor);

        int ReadInt();

        long ReadInt64();

        int ReadCurRowInt(string schemeName);

        bool ReadBool();

        bool ReadCurRowBool(string schemeName);

        Vector3 ReadVector3();

        Vector3 ReadCurRowVector3(string schemeName);

        Vector2 ReadVector2();

        Vector2 ReadCurRowVector2(string schemeName);

        float ReadFloat();

        float ReadCurRowFloat(string schemeName);

        string ReadString();

        string ReadCurRowString(string schemeName);

        void Dispose();
    };
}
