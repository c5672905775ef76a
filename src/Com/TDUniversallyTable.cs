/*
 * Loads a table without a row class. The constructor hands PreParse, Parse and PostParse to a
 * TDTableMetaData as callbacks. PreParse empties the row list, and Parse reads every row into a
 * TDUniversallySet keyed by column name.
 */
using System.Collections.Generic;

namespace Com
{
    /// <summary>
    /// Extension table read without a row class: each row becomes a TDUniversallySet of its fields
    /// by name.
    /// </summary>
    public class TDUniversallyTable
    {
        private string m_TableName;
        private TDTableMetaData m_MetaData;
        private List<TDUniversallySet> m_DataList = new List<TDUniversallySet>();

        public TDUniversallyTable(string tableName)
        {
            m_TableName = tableName;
            m_MetaData = new TDTableMetaData(PreParse, Parse, PostParse, tableName);
        }

        public string tableName { get { return m_TableName; } }
        public TDTableMetaData metaData { get { return m_MetaData; } }

        private void PreParse()
        {
            m_DataList.Clear();
        }

        private void Parse(byte[] fileData, string filePath)
        {
            var dataReader = TableHelper.CreateDataStreamReader(fileData, filePath);
            // With no reader the method returns early, so the list stays empty as PreParse left
            // it.
            if (dataReader == null)
            {
                return;
            }
            string[] names = dataReader.GetSchemeName();
            int rowCount = dataReader.GetRowCount();
            var rows = new List<TDUniversallySet>(rowCount);
            for (int i = 0; i < rowCount; ++i)
            {
                dataReader.ParseDataRowHead();
                var row = new TDUniversallySet();
                int col;
                // MoreFieldOnRow gives the next field's column index and a negative value at the
                // end of the row. The index picks the column name from the scheme, so ReadData
                // stores the field under that name.
                while ((col = dataReader.MoreFieldOnRow()) >= 0)
                {
                    row.ReadData(dataReader, names[col]);
                }
                rows.Add(row);
            }
            dataReader.Dispose();
            // Rows are built in a new list, which replaces the old one only after every row has
            // been read.
            m_DataList = rows;
        }

        private void PostParse()
        {
        }
    }
}
