/*
 * Parses a binary table buffer made of a fixed header, three schema sections and then the data
 * rows. The header gives the column and row counts and the byte length of each section, and the
 * schema sections hold per-column comment, type and name strings. The constructor reads the header
 * and schema sections once and builds a map from column name to column index. After that, a caller
 * walks the rows with ParseDataRowHead or BeginDataRow and reads each field in column order
 * through the Read methods, using MoreFieldOnRow and NextFiledType to drive the loop. All reads
 * share one byte cursor and one column counter, so calls must follow the field order of the row.
 * The ReadCurRow methods jump to a named column of the current row and then put the saved cursor
 * state back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Net;
using System.Text;

namespace Com
{
    public class DataStreamReaderXCData : IDataStreamReader
    {
        #region Private Fields

        /// <summary>
        /// Whole encoded table. Every read indexes into it through m_Cur, and only decoded values
        /// are produced from it.
        /// </summary>
        private byte[] m_Data;
        private string[] m_Comments;
        /// <summary>
        /// These arrays and m_Comments are indexed by column, and each has length m_Col after
        /// construction.
        /// </summary>
        FieldType[] m_FieldTypes;
        string[] m_SchemeNames;
        /// <summary>
        /// Maps a column name to its index. It is built after m_SchemeNames is filled.
        /// </summary>
        Dictionary<string, int> m_SchemeNameColMap;
        //生成流程中被修改的数据
        int m_Col;
        /// <summary>
        /// Total row count from the header. It includes the three schema rows that GetRowCount
        /// subtracts.
        /// </summary>
        int m_Row;
        /// <summary>
        /// Byte lengths of the comment, type and name sections and of the data section, as read
        /// from the header. The offset of each schema section is FIXED_HEADER_LEN plus the lengths
        /// of the sections before it.
        /// </summary>
        int m_FieldCommentLen = 0;
        int m_FieldTypeLen = 0;
        int m_FieldNameLen = 0;
        int m_DataLen = 0;
        /// <summary>
        /// Shared read cursor: the byte offset of the next tag byte or payload byte to decode.
        /// </summary>
        int m_Cur;
        /// <summary>
        /// Index of the next field expected in the current row. Each Read or Skip call that finds
        /// data advances it by one.
        /// </summary>
        int m_CurCol = 0;
        /// <summary>
        /// Offset of the current row's 2-byte length prefix, set by ParseDataRowHead.
        /// </summary>
        int m_CurRowOffset;
        int m_CurRowLength;

        //临时缓存当前读取状态
        int m_BakCur;
        int m_BakCurCol;
        int m_BakCurRowOffset;
        int m_BakCurRowLength;

        /// <summary>
        /// Rows ahead of the data rows that carry schema information; GetRowCount leaves them out.
        /// </summary>
        private const int SHEME_ROW_COUNT = 3;
        /// <summary>
        /// A 4-byte file tag plus six 4-byte header integers (4 + 6 × 4 = 28). The comment section
        /// starts at this offset.
        /// </summary>
        private const int FIXED_HEADER_LEN = 28;
        private const int FILE_TAG_LEN = 4;
        /// <summary>
        /// Value-type codes stored in the low 4 bits of each field's tag byte. INTnTYPE means an
        /// n-byte big-endian signed payload, and INT0TYPE means a zero with no payload. Codes 9 to
        /// 12 are the 5- to 8-byte integers.
        /// </summary>
        private const byte INT0TYPE = 0x00;
        private const byte INT1TYPE = 0x01;
        private const byte INT2TYPE = 0x02;
        private const byte INT3TYPE = 0x03;
        private const byte INT4TYPE = 0x04;
        private const byte FLOATTYPE = 0x05;
        private const byte STRINGTYPE = 0x06;
        private const byte VECTOR2TYPE = 0x07;
        private const byte VECTOR3TYPE = 0x08;
        private const byte INT5TYPE = 0x09;
        private const byte INT6TYPE = 0x0A;
        private const byte INT7TYPE = 0x0B;
        private const byte INT8TYPE = 0x0C;
        #endregion

        #region Public Method

        /// <summary>
        /// Order matters here. ReadHead fills in the counts and section lengths that the next three
        /// readers use as offsets, and the name map needs m_SchemeNames. Afterwards m_Cur sits at
        /// the first byte of the data section.
        /// </summary>
        public DataStreamReaderXCData(byte[] data)
        {
            m_Data = data;
            ReadHead();
            ReadFieldComment();
            ReadFieldType();
            ReadFieldName();
            BuildSchemeNameColMap();
        }

        /// <summary>
        /// Example: a header row count of 103 gives 100 data rows.
        /// </summary>
        public int GetRowCount()
        {
            //3行为SchemeRow
            //第一个WorkBook的第一行为SchemeRow
            //第二个WorkBook的时候，前两行为，类型和说明注释，第三行为SchemeRow
            return (m_Row - SHEME_ROW_COUNT);
        }

        public string[] GetSchemeName()
        {
            return m_SchemeNames;
        }
        public FieldType[] GetFieldTypes()
        {
            return m_FieldTypes;
        }
        /// <summary>
        /// For each column in the file, looks up that column's name in the caller's map and stores
        /// the map's index, or -1 when the map lacks it. For example, file names [id, hp] with map
        /// {hp:0} yield [-1, 0].
        /// </summary>
        public int[] GetFieldIndex(Dictionary<string, int> fieldSourceMap)
        {
            int[] result = new int[m_Col];
            for (int i = 0; i < m_Col; i++)
            {
                string scheme = m_SchemeNames[i];
                
                if (fieldSourceMap.ContainsKey(scheme))
                {
                    result[i] = fieldSourceMap[scheme];
                }
                else
                {
                    result[i] = -1;
                }
            }
            return result;
        }
        /// <summary>
        /// Compares names in both directions. A column in the file but not in the map only logs a
        /// warning, while a map key with no matching column logs an error. Nothing is thrown and no
        /// reader state changes.
        /// </summary>
        public void CheckFieldMatch(Dictionary<string, int> fieldSourceMap, string tableName)
        {
            for (int i = 0; i < m_Col; i++)
            {
                string scheme = m_SchemeNames[i];
                if (!fieldSourceMap.ContainsKey(scheme))
                {
                    Debugger.LogWarning(string.Format("Found a new Field :{0} In {1}", scheme, tableName));
                }
            }

            foreach (string scheme in fieldSourceMap.Keys)
            {
                bool found = false;
                for (int i = 0; i < m_SchemeNames.Length; i++)
                {
                    if (m_SchemeNames[i].Equals(scheme))
                    {
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    Debugger.LogError(string.Format("Field :{0}  removed In {1}",scheme, tableName));
                }
            }
        }

        //===================Row Read============
        public int MoreFieldOnRow()
        {
            // Once all m_Col fields of the row are consumed, this resets the column counter to 0
            // and signals the end of the row with -1. Otherwise it returns the index of the next
            // field.
            if (m_CurCol >= m_Col)
            {
                m_CurCol = 0;
                return -1;
            }
            return m_CurCol;
        }

        /// <summary>
        /// Indexes by m_CurCol, so call it only while MoreFieldOnRow returns a non-negative value.
        /// At m_CurCol == m_Col the array access throws.
        /// </summary>
        public FieldType NextFiledType()
        {
            return m_FieldTypes[m_CurCol];
        }

        /// <summary>
        /// Moves past one field without decoding its value. It consumes one tag byte and then a
        /// payload whose width comes from the type code; for strings, the payload is a length
        /// prefix of high-nibble bytes followed by that many bytes. A code with no case, such as
        /// INT0TYPE, consumes only the tag byte. At or past the end of the buffer it does nothing,
        /// not even advancing m_CurCol.
        /// </summary>
        public void SkipField()
        {
            if (m_Data == null || m_Cur >= m_Data.Length)
                return;

            // The low nibble is the value type, and the high nibble is the byte width of a
            // string's length prefix.
            int valueType = m_Data[m_Cur] & 0x0F;
            int lengthSize = (m_Data[m_Cur] & 0xF0) >> 4;
            m_Cur++;
            switch (valueType)
            {
                case INT1TYPE:
                    {
                        m_Cur += 1;
                        break;
                    }
                case INT2TYPE:
                    {
                        m_Cur += 2;
                        break;
                    }
                case INT3TYPE:
                    {
                        m_Cur += 3;
                        break;
                    }
                case INT4TYPE:
                    {
                        m_Cur += 4;
                        break;
                    }
                case INT5TYPE:
                    {
                        m_Cur += 5;
                        break;
                    }
                case INT6TYPE:
                    {
                        m_Cur += 6;
                        break;
                    }
                case INT7TYPE:
                    {
                        m_Cur += 7;
                        break;
                    }
                case INT8TYPE:
                    {
                        m_Cur += 8;
                        break;
                    }
                case FLOATTYPE:
                    {
                        m_Cur += 4; break;
                    }
                case VECTOR2TYPE:
                    {
                        m_Cur += 8; break;
                    }
                case VECTOR3TYPE:
                    {
                        m_Cur += 12; break;
                    }
                case STRINGTYPE:
                    {
                        int size = 0;
                        // A high nibble of 0 leaves size at 0, so an empty string costs only its
                        // tag byte.
                        if (lengthSize == 1)
                        {
                            size = ReadInt1();
                        }
                        else if (lengthSize == 2)
                        {
                            size = ReadInt2();
                        }
                        else if (lengthSize == 3)
                        {
                            size = ReadInt3();
                        }
                        else if (lengthSize == 4)
                        {
                            size = ReadInt4();
                        }
                        m_Cur += size;
                        break;
                    }
            }
            m_CurCol++;
        }

        public void ParseDataRowHead()
        {
            // Row layout: a 2-byte length counted from this offset, so it includes the prefix
            // itself, followed by the fields.
            m_CurRowOffset = m_Cur;
            m_CurRowLength = ReadInt2();
            m_CurCol = 0;
        }

        /// <summary>
        /// Uses the offset and length stored by ParseDataRowHead for the current row. Example: a
        /// row whose prefix sits at offset 100 with length 30 has its fields at 102 and the next
        /// row's prefix at 130.
        /// </summary>
        public void SkipToNextDataRow()
        {
            //直接跳到下一个数据行，少解析一次2字节的整数
            m_Cur = m_CurRowOffset + m_CurRowLength;
            m_CurCol = 0;
        }

        public int GetCurRowDataOffset()
        {
            // Skips the 2-byte length prefix to the first field's tag byte. The value can later be
            // passed to BeginDataRow.
            return m_CurRowOffset + 2;
        }

        /// <summary>
        /// Moves to a saved field-data offset, such as one from GetCurRowDataOffset, and restarts
        /// column counting without reading a length prefix.
        /// </summary>
        public void BeginDataRow(int cursor)
        {
            m_Cur = cursor;
            m_CurCol = 0;
        }

        public int ReadInt()
        {
            // With no buffer, or with the cursor past the end, returns 0 without moving the cursor
            // or the column counter.
            if (m_Data == null || m_Cur >= m_Data.Length)
                return 0;

            int valueType = m_Data[m_Cur] & 0x0F;
            m_Cur++;
            int result = 0;
            // Codes 0 to 4 select payload widths of 0 to 4 bytes. Values are sign-extended, so tag
            // 0x01 with payload 0xFF gives -1.
            switch (valueType)
            {
                case INT0TYPE:
                    result = 0;
                    break;
                case INT1TYPE:
                    result = ReadInt1();
                    break;
                case INT2TYPE:
                    result = ReadInt2();
                    break;
                case INT3TYPE:
                    result = ReadInt3();
                    break;
                case INT4TYPE:
                    result = ReadInt4();
                    break;

            }
            m_CurCol++;

            return result;
        }

        public long ReadInt64()
        {
            if (m_Data == null || m_Cur >= m_Data.Length)
                return 0;

            int valueType = m_Data[m_Cur] & 0x0F;
            m_Cur++;
            long result = 0;
            // Accepts every integer width from 0 to 8 bytes, and narrower payloads are
            // sign-extended into the long. For example, INT3TYPE with bytes FF FF FE gives -2.
            switch (valueType)
            {
                case INT0TYPE:
                    result = 0;
                    break;
                case INT1TYPE:
                    result = ReadInt1();
                    break;
                case INT2TYPE:
                    result = ReadInt2();
                    break;
                case INT3TYPE:
                    result = ReadInt3();
                    break;
                case INT4TYPE:
                    result = ReadInt4();
                    break;
                case INT5TYPE:
                    result = ReadInt5();
                    break;
                case INT6TYPE:
                    result = ReadInt6();
                    break;
                case INT7TYPE:
                    result = ReadInt7();
                    break;
                case INT8TYPE:
                    result = ReadInt8();
                    break;

            }
            m_CurCol++;

            return result;
        }

        public int ReadCurRowInt(string schemeName)
        {
            // The skip below starts from m_Cur, so the cursor must be at the first field of the
            // row, for example right after ParseDataRowHead or BeginDataRow. Otherwise the column
            // count lands on the wrong field.
            CacheState();
            // When the name is unknown nothing has moved yet, so returning before RestoreState
            // leaves the state as it was.
            if (!SkipToCurRowSchemeNameCol(schemeName))
                return 0;
            int result = ReadInt();
            RestoreState();
            return result;
        }

        public bool ReadBool()
        {
            if (m_Data == null || m_Cur >= m_Data.Length)
                return false;

            int valueType = m_Data[m_Cur] & 0x0F;
            m_Cur++;
            int result = 0;
            // A bool is stored as a 1-byte integer and is true when positive. Any other tag, such
            // as INT0TYPE, reads as false with no payload consumed.
            if (valueType == INT1TYPE)
            {
                result = ReadInt1();
            }
            m_CurCol++;

            return result > 0;
        }

        public bool ReadCurRowBool(string schemeName)
        {
            CacheState();
            if (!SkipToCurRowSchemeNameCol(schemeName))
                return false;

            bool result = ReadBool();
            RestoreState();
            return result;
        }

        public Vector3 ReadVector3()
        {
            if (m_Data == null || m_Cur >= m_Data.Length)
                return Vector3.zero;

            int valueType = m_Data[m_Cur] & 0x0F;
            m_Cur++;
            // The tag byte is already consumed when the mismatch is thrown, so the cursor is left
            // one byte into the field.
            if (valueType != VECTOR3TYPE)
            {
                throw new Exception("Type Mismatch Must be Vector3");
            }
            // Components are big-endian 4-byte floats, 12 bytes in total after the tag.
            float x = ReadSingleBigEndian(m_Data, m_Cur);
            m_Cur += 4;
            float y = ReadSingleBigEndian(m_Data, m_Cur);
            m_Cur += 4;
            float z = ReadSingleBigEndian(m_Data, m_Cur);
            m_Cur += 4;
            m_CurCol++;

            return new Vector3(x, y, z);
        }

        public Vector3 ReadCurRowVector3(string schemeName)
        {
            CacheState();
            if (!SkipToCurRowSchemeNameCol(schemeName))
                return Vector3.zero;

            Vector3 result = ReadVector3();
            RestoreState();
            return result;
        }

        public Vector2 ReadVector2()
        {
            if (m_Data == null || m_Cur >= m_Data.Length)
                return Vector2.zero;

            int valueType = m_Data[m_Cur] & 0x0F;
            m_Cur++;
            if (valueType != VECTOR2TYPE)
            {
                throw new Exception("Type Mismatch Must be Vector2");
            }
            float x = ReadSingleBigEndian(m_Data, m_Cur);
            m_Cur += 4;
            float y = ReadSingleBigEndian(m_Data, m_Cur);
            m_Cur += 4;
            m_CurCol++;

            return new Vector2(x, y);
        }

        public Vector2 ReadCurRowVector2(string schemeName)
        {
            CacheState();
            if (!SkipToCurRowSchemeNameCol(schemeName))
                return Vector2.zero;

            Vector2 result = ReadVector2();
            RestoreState();
            return result;
        }

        public float ReadFloat()
        {
            if (m_Data == null || m_Cur >= m_Data.Length)
                return 0;

            int valueType = m_Data[m_Cur] & 0x0F;
            m_Cur++;
            if (valueType != FLOATTYPE)
            {
                throw new Exception("Type Mismatch Must be Float");
            }
            float result = ReadSingleBigEndian(m_Data, m_Cur);
            m_Cur += 4;
            m_CurCol++;

            return result;
        }

        public float ReadCurRowFloat(string schemeName)
        {
            CacheState();
            if (!SkipToCurRowSchemeNameCol(schemeName))
                return 0;

            float result = ReadFloat();
            RestoreState();
            return result;
        }

        /// <summary>
        /// Reads the length prefix, whose width is in the high nibble, then decodes that many bytes
        /// as UTF-8. The constructor also reads every schema string through this method, so header
        /// strings use the same tagged layout as data strings.
        /// </summary>
        public string ReadString()
        {
            if (m_Data == null || m_Cur >= m_Data.Length)
                return string.Empty;

            int valueType = m_Data[m_Cur] & 0x0F;
            int lengthSize = (m_Data[m_Cur] & 0xF0) >> 4;
            int size = 0;
            m_Cur++;
            if (valueType != STRINGTYPE)
            {
                throw new System.Exception("Type Mismatch Must be String");
            }
           
            string result = string.Empty;
            if (lengthSize == 0)
            {
                size = 0;
            }
            else if (lengthSize == 1)
            {
                size = ReadInt1();
            }
            else if (lengthSize == 2)
            {
                size = ReadInt2();
            }
            else if (lengthSize == 3)
            {
                size = ReadInt3();
            }
            else if (lengthSize == 4)
            {
                size = ReadInt4();
            }

            // For size 0 this yields an empty string and leaves the cursor just past the tag and
            // prefix.
            result = Encoding.UTF8.GetString(m_Data, m_Cur, size);
            m_Cur += size;
            m_CurCol++;

            return result;
        }

        public string ReadCurRowString(string schemeName)
        {
            CacheState();
            string result = string.Empty;
            if (!SkipToCurRowSchemeNameCol(schemeName))
                return result;
            result = ReadString();
            RestoreState();
            return result;
        }

        public void Dispose()
        {

        }
        #endregion

        #region Read Header
        /// <summary>
        /// The buffer starts with a 4-byte tag, skipped unread, followed by six big-endian 4-byte
        /// integers in this order. m_Cur starts at its default of 0.
        /// </summary>
        private void ReadHead()
        {
            //跳过标志头
            m_Cur += FILE_TAG_LEN;
            m_Col = ReadInt4();
            m_Row = ReadInt4();
            m_FieldCommentLen = ReadInt4();
            m_FieldTypeLen = ReadInt4();
            m_FieldNameLen = ReadInt4();
            m_DataLen = ReadInt4();
        }

        private void SkipHeadAndField()
        {
            // Offset of the data section: everything after the fixed header and the three schema
            // sections.
            m_Cur = (FIXED_HEADER_LEN + m_FieldCommentLen
                + m_FieldTypeLen + m_FieldNameLen);
        }
        /// <summary>
        /// Each schema section holds m_Col tagged strings. After reading, the cursor is set from
        /// the declared section length rather than left where reading stopped, so section
        /// boundaries come from the header.
        /// </summary>
        private void ReadFieldComment()
        {
            m_Cur = FIXED_HEADER_LEN;
            m_Comments = new string[m_Col];
            for (int i = 0; i < m_Col; i++)
            {
                m_Comments[i] = ReadString();
            }
            m_Cur = FIXED_HEADER_LEN + m_FieldCommentLen;
            m_CurCol = 0;
        }
        private void ReadFieldType()
        {
            m_Cur = FIXED_HEADER_LEN + m_FieldCommentLen;
            m_FieldTypes = new FieldType[m_Col];
            for (int i = 0; i < m_Col; i++)
            {
                string type = ReadString();
                // Matching is case-insensitive. "byte" and "int" both map to Int, and any other
                // text, including an empty string, becomes Unkown.
                switch (type.ToLower())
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
            m_Cur = FIXED_HEADER_LEN + m_FieldCommentLen + m_FieldTypeLen;
            m_CurCol = 0;
        }

        private void ReadFieldName()
        {
            m_Cur = FIXED_HEADER_LEN + m_FieldCommentLen + m_FieldTypeLen;
            m_SchemeNames = new string[m_Col];
            for (int i = 0; i < m_Col; i++)
            {
                m_SchemeNames[i] = ReadString();
            }
            m_Cur = FIXED_HEADER_LEN + m_FieldCommentLen + m_FieldTypeLen + m_FieldNameLen;
            m_CurCol = 0;
        }

        /// <summary>
        /// Floats in the file are big-endian. ReadSingle reverses the 4 bytes when the host order
        /// differs.
        /// </summary>
        float ReadSingleBigEndian(byte[] data, int offset)
        {
            return ReadSingle(data, offset, false);
        }

        float ReadSingleLittleEndian(byte[] data, int offset)
        {
            return ReadSingle(data, offset, true);
        }

        float ReadSingle(byte[] data, int offset, bool littleEndian)
        {
            byte[] bytes = new byte[4];
            Array.Copy(data, offset, bytes, 0, 4);
            // Example: on a little-endian host reading big-endian bytes 3F 80 00 00, the copy
            // becomes 00 00 80 3F, which BitConverter reads as 1.0.
            if (BitConverter.IsLittleEndian != littleEndian)
            {
                byte tmp = bytes[0];
                bytes[0] = bytes[3];
                bytes[3] = tmp;
                tmp = bytes[1];
                bytes[1] = bytes[2];
                bytes[2] = tmp;
            }
            return System.BitConverter.ToSingle(bytes, 0);
        }

        int ReadInt1()
        {
            // Casting through sbyte sign-extends, so byte 0xFF reads as -1 and 0x7F as 127.
            sbyte result = (sbyte)m_Data[m_Cur];
            m_Cur++;
            return result;
        }

        short ReadInt2()
        {
            short result = BitConverter.ToInt16(m_Data, m_Cur);
            m_Cur += 2;
            // BitConverter reads in host order, and NetworkToHostOrder swaps on a little-endian
            // host, so the stored bytes are big-endian. Example: 01 02 reads as 258.
            return IPAddress.NetworkToHostOrder(result);
        }

        int ReadInt3()
        {
            // Reads three big-endian bytes and sign-extends them to 32 bits: when the top bit of
            // the first byte is set, the high byte is filled with 0xFF. Example: FF FF FE gives
            // 0xFFFFFFFE, which is -2, and 00 01 00 gives 256.
            int result = 0;
            //负数
            if ((m_Data[m_Cur] & 0x80) == 0)
            {
                result = 0;
            }
            else
            {
                result = unchecked((int)0xFF000000);
            }
            result |= m_Data[m_Cur] << 16;
            result |= m_Data[m_Cur + 1] << 8;
            result |= m_Data[m_Cur + 2];
            m_Cur += 3;
            return result;
        }

        int ReadInt4()
        {
            int result = BitConverter.ToInt32(m_Data, m_Cur);
            m_Cur += 4;
            return IPAddress.NetworkToHostOrder(result);
        }

        long ReadInt5()
        {
            // Uses the same sign extension as ReadInt3, widened: the bits above the 40 payload
            // bits are filled with ones when the first byte's top bit is set. ReadInt6 and
            // ReadInt7 repeat this for 48 and 56 bits.
            long result = 0;
            if ((m_Data[m_Cur] & 0x80) == 0)
            {
                result = 0;
            }
            else
            {
                result = unchecked((long)0xFFFFFF0000000000);
            }
            // Each byte is cast to long before shifting, because a shift on an int uses only the
            // low 5 bits of the count, so a shift by 32 would wrap to 0.
            result |= ((long)m_Data[m_Cur] << 32);
            result |= ((long)m_Data[m_Cur + 1] << 24);
            result |= ((long)m_Data[m_Cur + 2] << 16);
            result |= ((long)m_Data[m_Cur + 3] << 8);
            result |= ((long)m_Data[m_Cur + 4]);
            m_Cur += 5;
            return result;
        }
        long ReadInt6()
        {
            long result = 0;
            if ((m_Data[m_Cur] & 0x80) == 0)
            {
                result = 0;
            }
            else
            {
                result = unchecked((long)0xFFFF000000000000);
            }
            result |= ((long)m_Data[m_Cur] << 40);
            result |= ((long)m_Data[m_Cur + 1] << 32);
            result |= ((long)m_Data[m_Cur + 2] << 24);
            result |= ((long)m_Data[m_Cur + 3] << 16);
            result |= ((long)m_Data[m_Cur + 4] << 8);
            result |= ((long)m_Data[m_Cur + 5]);
            m_Cur += 6;
            return result;
        }
        long ReadInt7()
        {
            long result = 0;
            if ((m_Data[m_Cur] & 0x80) == 0)
            {
                result = 0;
            }
            else
            {
                result = unchecked((long)0xFF00000000000000);
            }
            result |= ((long)m_Data[m_Cur] << 48);
            result |= ((long)m_Data[m_Cur + 1] << 40);
            result |= ((long)m_Data[m_Cur + 2] << 32);
            result |= ((long)m_Data[m_Cur + 3] << 24);
            result |= ((long)m_Data[m_Cur + 4] << 16);
            result |= ((long)m_Data[m_Cur + 5] << 8);
            result |= ((long)m_Data[m_Cur + 6]);
            m_Cur += 7;
            return result;
        }
        long ReadInt8()
        {
            // A full 8-byte payload needs no sign extension; only the byte order is converted.
            long result = BitConverter.ToInt64(m_Data, m_Cur);
            m_Cur += 8;
            return IPAddress.NetworkToHostOrder(result);
        }
        #endregion

        #region Utils
        /// <summary>
        /// Assigns through the indexer rather than Add, so a repeated column name does not throw;
        /// the last column with that name wins.
        /// </summary>
        void BuildSchemeNameColMap()
        {
            if (m_SchemeNames == null)
                return;
            m_SchemeNameColMap = new Dictionary<string, int>();
            for (int i = 0; i < m_SchemeNames.Length; ++i)
            {
                m_SchemeNameColMap[m_SchemeNames[i]] = i;
            }
        }

        int GetSchemeNameCol(string name)
        {
            if (m_SchemeNameColMap == null)
                return -1;
            if (m_SchemeNameColMap.ContainsKey(name))
                return m_SchemeNameColMap[name];
            return -1;
        }
        /// <summary>
        /// Skips col fields from the current cursor, decoding each tag to find its width, so the
        /// cost of a lookup grows with the column index.
        /// </summary>
        bool SkipToCurRowSchemeNameCol(string name)
        {
            //当前行Cursor的值必须处于任改行的开头
            int col = GetSchemeNameCol(name);
            if (col < 0)
                return false;
            if (col >= m_Col)
                return false;
            for (int i = 0; i < col; ++i)
            {
                SkipField();
            }
            return true;
        }

        void CacheState()
        {
            // Holds a snapshot of one level only. A second CacheState before RestoreState
            // overwrites it, so ReadCurRow calls cannot nest.
            m_BakCur = m_Cur;
            m_BakCurCol = m_CurCol;
            m_BakCurRowOffset = m_CurRowOffset;
            m_BakCurRowLength = m_CurRowLength;
        }

        void RestoreState()
        {
            m_Cur = m_BakCur;
            m_CurCol = m_BakCurCol;
            m_CurRowOffset = m_BakCurRowOffset;
            m_CurRowLength = m_BakCurRowLength;
        }
        #endregion
    }
}
