using System;
using System.Collections.Generic;
using System.Globalization;

namespace Com
{
    /// <summary>
    /// Tab-separated text table: one row a line, cells split by tabs. The column names come from
    /// the name row; cells are read by absolute row and column name. An empty or missing cell
    /// reads as 0, false or "".
    /// </summary>
    public class TxtReader
    {
        private List<string[]> m_Rows = new List<string[]>();
        private string[] m_ColNames = new string[0];
        private Dictionary<string, int> m_ColIndex = new Dictionary<string, int>();

        /// <summary>
        /// Rows are taken from firstRow on; the row nameRow (counted in the file) names the
        /// columns. Blank lines at the end are dropped.
        /// </summary>
        public void ParseData(string text, int firstRow, int nameRow)
        {
            m_Rows.Clear();
            m_ColIndex.Clear();
            var lines = (text ?? string.Empty).Split('\n');
            int count = lines.Length;
            while (count > 0 && lines[count - 1].Trim().Length == 0)
            {
                count--;
            }
            for (int i = firstRow; i < count; i++)
            {
                m_Rows.Add(lines[i].TrimEnd('\r').Split('\t'));
            }
            m_ColNames = nameRow - firstRow < m_Rows.Count ? m_Rows[nameRow - firstRow] : new string[0];
            for (int i = 0; i < m_ColNames.Length; i++)
            {
                m_ColIndex[m_ColNames[i]] = i;
            }
        }

        public string[] GetColName()
        {
            return m_ColNames;
        }

        public int GetCols()
        {
            return m_ColNames.Length;
        }

        public int GetRows()
        {
            return m_Rows.Count;
        }

        public string ReadString(int row, string colName)
        {
            int col;
            if (row < 0 || row >= m_Rows.Count || !m_ColIndex.TryGetValue(colName, out col) || col >= m_Rows[row].Length)
            {
                return string.Empty;
            }
            return m_Rows[row][col];
        }

        public int ReadInt(int row, string colName)
        {
            int value;
            int.TryParse(ReadString(row, colName), NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
            return value;
        }

        public long ReadInt64(int row, string colName)
        {
            long value;
            long.TryParse(ReadString(row, colName), NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
            return value;
        }

        public float ReadFloat(int row, string colName)
        {
            float value;
            float.TryParse(ReadString(row, colName), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
            return value;
        }

        /// <summary>
        /// "1" and "true" (any case) are true.
        /// </summary>
        public bool ReadBool(int row, string colName)
        {
            string cell = ReadString(row, colName).Trim();
            return cell == "1" || string.Equals(cell, "true", StringComparison.OrdinalIgnoreCase);
        }
    }
}
