/*
 * Base for one typed row of a data table. A subclass assigns m_typeList, which holds field types
 * by index, and FieldHeadIndexDict, which maps names to indices, then calls OnInit to size the
 * value store. ReadRow walks the reader's columns for one row, stores each mapped column as its
 * typed value, and puts any other column into a TDUniversallySet, created only when needed and
 * exposed as extend. The SetTableVarByName overloads write a field by name and log an error when
 * the name is unknown.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.Scripting;
using FireEngine;

namespace Com
{
    
    [Preserve]
    public class ITDTableBase
    {
        public enum TableTypeEnum
        {
            intType  ,
            stringType  ,
            floatType  ,
            boolType  ,
            Vector2Type  ,
            Vector3Type,
            int64Type,
        }


        /// <summary>
        /// A placeholder with no slots until OnInit replaces it.
        /// </summary>
        protected TableVarList m_valueList = new TableVarList(0);
        protected Dictionary<string, int> FieldHeadIndexDict = new Dictionary<string, int>();
        protected List<TableTypeEnum> m_typeList = new List<TableTypeEnum>();

        /// <summary>
        /// Stays the empty value until the row meets a column outside the typed fields. The
        /// reference test in ReadRow then swaps in a new set.
        /// </summary>
        private TDUniversallySet m_TDUniversallySet = TDUniversallySet.empty;
        public TDUniversallySet extend
        {
            get
            {
                return m_TDUniversallySet;
            }
        }

        /// <summary>
        /// Must run after m_typeList is assigned, because the store is sized from its count.
        /// </summary>
        protected void OnInit()
        {
            m_valueList = new TableVarList(m_typeList.Count);
        }

        public virtual string OnlyId()
        {
            // Field 0 serves as the row's key.
            return m_valueList.GetTableVar(0).ToString();
        }

        /// <summary>
        /// fieldIndex maps each file column to a field index, as built by GetFieldIndex. Columns
        /// beyond the typed fields go into extend, keyed by the column name.
        /// </summary>
        public virtual void ReadRow(IDataStreamReader dataReader, int[] fieldIndex)
        {
            string[] schemeNames = dataReader.GetSchemeName();

            int fieldCol;
            while(true)
            {
                // MoreFieldOnRow returns -1 once every column has been read, and it also moves the
                // reader to the next row. The loop therefore ends with the reader positioned for
                // the following row.
                fieldCol = dataReader.MoreFieldOnRow();
                if (fieldCol == -1)
                {
                    return;
                }
                // A column unknown to the row gets -1 from GetFieldIndex; it goes into extend like
                // the columns beyond the typed fields.
                int fieldIdx = fieldIndex[fieldCol];
                if (Helper.IsOutOfRange(fieldIdx, m_typeList.Count))
                {
                    if (m_TDUniversallySet == TDUniversallySet.empty)
                    {
                        m_TDUniversallySet = new TDUniversallySet();
                    }
                    m_TDUniversallySet.ReadData(dataReader, schemeNames[fieldCol]);
                    continue;
                }
                TableTypeEnum fieldType = m_typeList[fieldIdx] ;
                // Every enum value has a case, and each case reads exactly one cell, which
                // advances the reader to the next column.
                switch (fieldType)
                {
                    case TableTypeEnum.intType:
                        m_valueList.SetInt(fieldIdx, dataReader.ReadInt(), false);
                        break;
                    case TableTypeEnum.stringType:
                        m_valueList.SetString(fieldIdx, dataReader.ReadString(), false);
                        break;
                    case TableTypeEnum.floatType:
                        m_valueList.SetFloat(fieldIdx, dataReader.ReadFloat(), false);
                        break;
                    case TableTypeEnum.boolType:
                        m_valueList.SetBool(fieldIdx, dataReader.ReadBool(), false);
                        break;
                    case TableTypeEnum.Vector2Type:
                        m_valueList.SetVector2(fieldIdx, dataReader.ReadVector2(), false);
                        break;

                    case TableTypeEnum.Vector3Type:
                        m_valueList.SetVector3(fieldIdx, dataReader.ReadVector3(), false);
                        break;
                    case TableTypeEnum.int64Type:
                        m_valueList.SetInt64(fieldIdx, dataReader.ReadInt64(), false);
                        break;
                }
            }
        }

        public virtual void Reset()
        {
        }

        public virtual Dictionary<string, int> GetFieldHeadIndex()
        {
            return FieldHeadIndexDict;
        }

        /// <summary>
        /// Only typed fields are written, each followed by a tab; extend is left out. For example,
        /// fields "a" and "b" give "a\tb\t".
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < m_typeList.Count; i++)
            {
                sb.Append(m_valueList.GetTableVar(i).ToString());
                sb.Append("\t");
            }
            return sb.ToString();
        }

        /// <summary>
        /// This int overload has no checkType parameter and always passes false.
        /// </summary>
        public void SetTableVarByName(string fieldName, int value)
        {
            int index;
            if (FieldHeadIndexDict.TryGetValue(fieldName, out index))
            {
                m_valueList.SetInt(index, value, false);
            }
            else
            {
                UnityEngine.Debug.LogError( System.String.Format("ITDTableBase can't fint the tablename __key is {0}", fieldName)  );
            }
        }

        public void SetTableVarByName(string fieldName, string value, bool checkType = true)
        {
            int index;
            if (FieldHeadIndexDict.TryGetValue(fieldName, out index))
            {
                m_valueList.SetString(index, value, checkType);
            }
            else
            {
                UnityEngine.Debug.LogError(System.String.Format("ITDTableBase can't fint the tablename __key is {0}", fieldName));
            }
        }

        public void SetTableVarByName(string fieldName, bool value, bool checkType = true)
        {
            int index;
            if (FieldHeadIndexDict.TryGetValue(fieldName, out index))
            {
                m_valueList.SetBool(index, value, checkType);
            }
            else
            {
                UnityEngine.Debug.LogError(System.String.Format("ITDTableBase can't fint the tablename __key is {0}", fieldName));
            }
        }

        public void SetTableVarByName(string fieldName, float value, bool checkType = true)
        {
            int index;
            if (FieldHeadIndexDict.TryGetValue(fieldName, out index))
            {
                m_valueList.SetFloat(index, value, checkType);
            }
            else
            {
                UnityEngine.Debug.LogError(System.String.Format("ITDTableBase can't fint the tablename __key is {0}", fieldName));
            }
        }
    }
}
