/*
 * Turns a UTF-8 text table into typed field values for table rows. The constructor hands the text
 * to TxtReader, takes the column names, reads each column's type from row 1, moves the row cursor
 * past the three header rows and builds a name-to-column map. Sequential reads share one cursor
 * (m_CurRow, m_CurCol): each Read returns the cell at that position and advances the column, and
 * MoreFieldOnRow moves to the next row at the row's end. The ReadCurRow methods look up a column
 * by name, then put the cursor back where it was.
 */
using System.Collections.Generic;
using System;

namespace Com
{
    public class DataStreamReaderTxt : IDataStreamReader
    {
        /// <summary>
        /// Row index of the type names that PreReadFieldType parses; it is read directly, not
        /// through the cursor.
        /// </summary>
        private const int FILETYPE_ROW = 1;
        private const int FIELDNAME_ROW = 2;
        /// <summary>
        /// Number of header rows before the first data row. GetRowCount subtracts it, and
        /// SkipSchemeName adds it to the cursor.
        /// </summary>
        private const int SCHEME_ROW_LEN = 3;

        private TxtReader m_TxtReader;
        private string[] m_SchemeNames;
        private FieldType[] m_FieldTypes;
        private Dictionary<string, int> m_SchemeNameColMap;

        /// <summary>
        /// Column count from TxtReader; every loop over columns and the end-of-row test use it.
        /// </summary>
        private int m_Col = 0;

        private int m_CurRow = 0;
        private int m_CurCol = 0;

        private int m_AllLen = 0;

        /// <summary>
        /// Backup slots for CacheState and RestoreState.
        /// </summary>
        private int m_BakCol = 0;
        private int m_BakCurRow = 0;
        private int m_BakCurCol = 0;

        public DataStreamReaderTxt(byte[] data)
        {
            m_TxtReader = new TxtReader();
            m_TxtReader.ParseData(System.Text.Encoding.UTF8.GetString(data), 0, 2);

            m_SchemeNames = m_TxtReader.GetColName();
            m_Col = m_TxtReader.GetCols();

            // PreReadFieldType reads FILETYPE_ROW by index, so it does not depend on the cursor.
            // SkipSchemeName then starts the cursor at row 3, the first data row.
            PreReadFieldType();
            SkipSchemeName();
            BuildSchemeNameColMap();
        }

        /// <summary>
        /// Number of data rows, not counting the header rows.
        /// </summary>
        public int GetRowCount()
        {
            // For example, 13 rows in the text give 10 data rows.
            return m_TxtReader.GetRows() - SCHEME_ROW_LEN;
        }

        public string[] GetSchemeName()
        {
            return m_SchemeNames;
        }

        public FieldType NextFiledType()
        {
            // Type of the column at the cursor, which must be below m_Col.
            return m_FieldTypes[m_CurCol];
        }

        public FieldType[] GetFieldTypes()
        {
            return m_FieldTypes;
        }

        /// <summary>
        /// Maps each file column to its field index, or -1 if the row type has no such field. For
        /// example, columns Id, Zhs and Extra with a map of {Id:0, Zhs:1} give [0, 1, -1].
        /// </summary>
        public int[] GetFieldIndex(Dictionary<string, int> fieldSourceMap)
        {
            int[] ret = new int[m_Col];
            for (int i = 0; i < m_Col; i++)
            {
                string fieldName = m_SchemeNames[i];
                if (fieldSourceMap.ContainsKey(fieldName))
                {
                    ret[i] = fieldSourceMap[fieldName];
                }
                else
                {
                    ret[i] = -1;
                }
            }
            return ret;
        }

        /// <summary>
        /// Checks both directions: a warning for each file column the map lacks, and an error for
        /// each mapped field the file lacks.
        /// </summary>
        public void CheckFieldMatch(Dictionary<string, int> fieldSourceMap, string tableName)
        {
            for (int i = 0; i < m_Col; i++)
            {
                string fieldName = m_SchemeNames[i];
                if (!fieldSourceMap.ContainsKey(fieldName))
                {
                    Debugger.LogWarning(string.Format("Found a new Field :{0} In {1}", fieldName, tableName));
                }
            }

            foreach (var schemeName in fieldSourceMap.Keys)
            {
                bool hasField = false;
                for (int i = 0; i < m_SchemeNames.Length; i++)
                {
                    if (m_SchemeNames[i].Equals(schemeName))
                    {
                        hasField = true;
                        break;
                    }
                }
                if (!hasField)
                {
                    Debugger.LogError(string.Format("Field :{0}  removed In {1}", schemeName, tableName));
                }

            }
        }

        /// <summary>
        /// Returns the cursor column while it lies inside the row. Once every column has been read,
        /// it resets the column, advances the row and returns -1. With m_Col = 2, reading columns 0
        /// and 1 leaves m_CurCol = 2, so the next call returns -1 and the cursor moves to column 0
        /// of the next row.
        /// </summary>
        public int MoreFieldOnRow()
        {
            if (m_CurCol >= m_Col)
            {
                m_CurCol = 0;
                m_CurRow += 1;
                return -1;
            }
            else
            {
                return m_CurCol;
            }
        }

        public void SkipField()
        {
            // Skipping is a string read whose value is dropped, so only the cursor advance
            // matters.
            ReadString();
        }

        public void ParseDataRowHead()
        {
            m_CurCol = 0;
        }

        public void SkipToNextDataRow()
        {
            m_CurRow += 1;
            m_CurCol = 0;
        }

        public int GetCurRowDataOffset()
        {
            return m_CurRow;
        }

        /// <summary>
        /// Sets the absolute row as TxtReader counts it, header rows included, so the first data
        /// row is 3.
        /// </summary>
        public void BeginDataRow(int curRow)
        {
            m_CurRow = curRow;
            m_CurCol = 0;
        }

        public int ReadInt()
        {
            // Looks the cell up by column name at the cursor row, then advances the column. The
            // cursor column must be below m_Col. Every Read method follows this pattern.
            int ret = m_TxtReader.ReadInt(m_CurRow, m_SchemeNames[m_CurCol]);
            m_CurCol++;
            return ret;
        }

        public Int64 ReadInt64()
        {
            Int64 ret = m_TxtReader.ReadInt64(m_CurRow, m_SchemeNames[m_CurCol]);
            m_CurCol++;
            return ret;
        }

        public int ReadCurRowInt(string schemeName)
        {
            // If the name is not a column, SkipToCurRowSchemeNameCol returns before moving the
            // cursor, so returning early without RestoreState leaves the cursor unchanged. The
            // other ReadCurRow methods rely on the same fact.
            CacheState();
            if (!SkipToCurRowSchemeNameCol(schemeName))
            {
                // An unknown column yields the type's default: 0 here, false, 0f, an empty string
                // or a zero vector in the other overloads.
                return 0;
            }
            int ret = ReadInt();
            RestoreState();
            return ret;
        }

        public bool ReadBool()
        {
            bool ret = m_TxtReader.ReadBool(m_CurRow, m_SchemeNames[m_CurCol]);
            m_CurCol++;
            return ret;
        }

        public bool ReadCurRowBool(string schemeName)
        {
            CacheState();
            if (!SkipToCurRowSchemeNameCol(schemeName))
            {
                return false;
            }
            bool ret = ReadBool();
            RestoreState();
            return ret;
        }

        public float ReadFloat()
        {
            float ret = m_TxtReader.ReadFloat(m_CurRow, m_SchemeNames[m_CurCol]);
            m_CurCol++;
            return ret;
        }

        public float ReadCurRowFloat(string schemeName)
        {
            CacheState();
            if (!SkipToCurRowSchemeNameCol(schemeName))
            {
                return 0f;
            }
            float ret = ReadFloat();
            RestoreState();
            return ret;
        }

        public string ReadString()
        {
            string ret = m_TxtReader.ReadString(m_CurRow, m_SchemeNames[m_CurCol]);
            m_CurCol++;
            return ret;
        }

        public string ReadCurRowString(string schemeName)
        {
            CacheState();
            if (!SkipToCurRowSchemeNameCol(schemeName))
            {
                return string.Empty;
            }
            string ret = ReadString();
            RestoreState();
            return ret;
        }

        public UnityEngine.Vector3 ReadVector3()
        {
            // Vectors are stored as one string cell and converted by TableHelper.
            string valueStr = ReadString();
            return TableHelper.ToVector3(valueStr);
        }

        public UnityEngine.Vector3 ReadCurRowVector3(string schemeName)
        {
            CacheState();
            if (!SkipToCurRowSchemeNameCol(schemeName))
            {
                return UnityEngine.Vector3.zero;
            }
            UnityEngine.Vector3 ret = ReadVector3();
            RestoreState();
            return ret;
        }

        public UnityEngine.Vector2 ReadVector2()
        {
            string valueStr = ReadString();
            return TableHelper.ToVector2(valueStr);
        }

        public UnityEngine.Vector2 ReadCurRowVector2(string schemeName)
        {
            CacheState();
            if (!SkipToCurRowSchemeNameCol(schemeName))
            {
                return UnityEngine.Vector2.zero;
            }
            UnityEngine.Vector2 ret = ReadVector2();
            RestoreState();
            return ret;
        }

        /// <summary>
        /// Be sure to call this after all Read.
        /// </summary>
        public void Dispose()
        {

        }

        private void SkipSchemeName()
        {
            m_CurRow += SCHEME_ROW_LEN;
        }

        private void PreReadFieldType()
        {
            m_FieldTypes = new FieldType[m_Col];
            for (int i = 0; i < m_FieldTypes.Length; i++)
            {
                string typeName = m_TxtReader.ReadString(FILETYPE_ROW, m_SchemeNames[i]);
                // Matching ignores case. Both "byte" and "int" map to Int, and any other name maps
                // to Unkown.
                switch (typeName.ToLower())
                {
                    case "bool":
                        m_FieldTypes[i] = FieldType.Bool;
                        break;
                    case "byte":
                    case "int":
                        m_FieldTypes[i] = FieldType.Int;
                        break;
                    case "float":
                        m_FieldTypes[i] = FieldType.Float;
                        break;
                    case "string":
                        m_FieldTypes[i] = FieldType.String;
                        break;
                    case "vector2":
                        m_FieldTypes[i] = FieldType.Vector2;
                        break;
                    case "vector3":
                        m_FieldTypes[i] = FieldType.Vector3;
                        break;
                    case "int64":
                        m_FieldTypes[i] = FieldType.Int64;
                        break;
                    default:
                        m_FieldTypes[i] = FieldType.Unkown;
                        break;
                }
            }
        }

        private void BuildSchemeNameColMap()
        {
            if (m_SchemeNames == null)
            {
                return;
            }
            m_SchemeNameColMap = new Dictionary<string, int>();
            for (int i = 0; i < m_SchemeNames.Length; i++)
            {
                // With duplicate column names, the later column wins the map entry.
                m_SchemeNameColMap[m_SchemeNames[i]] = i;
            }
        }

        private int GetSchemeNameCol(string name)
        {
            if (m_SchemeNameColMap == null)
            {
                return -1;
            }
            if (m_SchemeNameColMap.ContainsKey(name))
            {
                return m_SchemeNameColMap[name];
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Skips fields from column 0 of the current row, whatever was read before. The callers'
        /// CacheState and RestoreState put the cursor back afterwards.
        /// </summary>
        private bool SkipToCurRowSchemeNameCol(string name)
        {
            // For example, a column at index 3 sets the cursor to 0 and skips columns 0 to 2,
            // leaving m_CurCol = 3 for the read that follows.
            int col = GetSchemeNameCol(name);
            if (col < 0)
            {
                return false;
            }
            if (col >= m_Col)
            {
                return false;
            }

            m_CurCol = 0;
            for (int i = 0; i < col; i++)
            {
                SkipField();
            }
            return true;
        }


        private void CacheState()
        {
            // Saves the column count with the cursor, and RestoreState writes all three back.
            m_BakCol = m_Col;
            m_BakCurRow = m_CurRow;
            m_BakCurCol = m_CurCol;
        }

        private void RestoreState()
        {
            m_Col = m_BakCol;
            m_CurRow = m_BakCurRow;
            m_CurCol = m_BakCurCol;
        }
    }
}
