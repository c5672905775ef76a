/*
 * Reads a binary table file through one FileStream and a single shared cursor, m_Cur. The
 * constructor parses a fixed header and then three header sections of m_Col strings each:
 * comments, type names and column names. It leaves the cursor at the first data row. Callers then
 * walk rows with ParseDataRowHead and SkipToNextDataRow, and walk fields with MoreFieldOnRow,
 * NextFiledType and the typed Read methods, each of which consumes one tagged field and advances
 * m_CurCol. The ReadCurRow methods save the cursor state, skip to a named column, read it and
 * restore the state, so sequential reading carries on where it was.
 */
using System;
using System.IO;
using System.Net;
using System.Collections.Generic;
using UnityEngine;

namespace Com
{
    /// <summary>
    /// Each field on disk is one head byte followed by a payload: the low four bits give the wire
    /// type listed below, and the high four bits give how many bytes hold a string's length. For
    /// example, head 0x26 is a string whose length sits in the next two bytes.
    /// </summary>
    public class DataStreamReaderXCFile : IDataStreamReader
    {
        private FileStream  m_File      = null;
        /// <summary>
        /// Every read helper compares positions against this cached length and returns zeros or an
        /// empty value at or past the end instead of reading.
        /// </summary>
        private int         m_FileLen   = 0;

        private string[]    m_Comments;
        private FieldType[] m_FieldTypes;
        private string[]    m_SchemeNames;
        /// <summary>
        /// Built from m_SchemeNames once the header is parsed; while it is null, every name lookup
        /// returns -1.
        /// </summary>
        private Dictionary<string, int> m_SchemeNameColMap = null;

        private int         m_Col           = 0;
        /// <summary>
        /// Counts the three header rows as well as the data rows; see GetRowCount.
        /// </summary>
        private int         m_Row           = 0;
        private int         m_FieldCommentLen= 0;
        private int         m_FieldTypeLen  = 0;
        private int         m_FieldNameLen  = 0;
        private int         m_DataLen       = 0;
        
        /// <summary>
        /// Absolute file offset of the next byte to decode, shared by every read, skip and header
        /// method.
        /// </summary>
        private int         m_Cur           = 0;
        /// <summary>
        /// Offset of the current row's 2-byte length prefix, not of its first field.
        /// </summary>
        private int         m_CurRowOffset  = 0;
        private int         m_CurRowLength  = 0;
        
        /// <summary>
        /// A single backup slot, filled by CacheState and emptied by RestoreState, so these calls
        /// cannot nest.
        /// </summary>
        private int         m_BakCur        = 0;
        private int         m_BakCurCol     = 0;
        private int         m_BakCurRowOffset   = 0;
        private int         m_BakCurRowLength   = 0;

        /// <summary>
        /// Index of the next column to be read in the current row; each typed read or skip adds
        /// one.
        /// </summary>
        private int         m_CurCol        = 0;


        const int           SCHEME_ROW_COUNT     = 3;
        /// <summary>
        /// 4 tag bytes plus six 4-byte header counts read by ReadHead: 4 + 6 × 4 = 28.
        /// </summary>
        const int           FIXED_HEADER_LEN    = 28;
        const int           FILE_TAG_LEN        = 4;

        /// <summary>
        /// Wire type codes taken from the low nibble of a field's head byte; INT0TYPE carries no
        /// payload and decodes as zero, and INTnTYPE carries n big-endian bytes.
        /// </summary>
        const byte          INT0TYPE        = 0;
        const byte          INT1TYPE        = 1;
        const byte          INT2TYPE        = 2;
        const byte          INT3TYPE        = 3;
        const byte          INT4TYPE        = 4;
        const byte          FLOATTYPE       = 5;
        const byte          STRINGTYPE      = 6;
        const byte          VECTOR2TYPE     = 7;
        const byte          VECTOR3TYPE     = 8;


        const byte          INT5TYPE        = 9;
        const byte          INT6TYPE        = 10;
        const byte          INT7TYPE        = 11;
        const byte          INT8TYPE        = 12;


        /// <summary>
        /// Reused scratch buffers: each GetByteN returns the same array every time, so its contents
        /// are valid only until the next call of that size.
        /// </summary>
        private byte[]      m_TempByte2     = new byte[2];
        private byte[]      m_TempByte3     = new byte[3];
        private byte[]      m_TempByte4     = new byte[4];
        private byte[]      m_TempByte5     = new byte[5];
        private byte[]      m_TempByte6     = new byte[6];
        private byte[]      m_TempByte7     = new byte[7];
        private byte[]      m_TempByte8     = new byte[8];
        /// <summary>
        /// Holds string payloads of up to 256 bytes; longer strings get a fresh array in GetString.
        /// </summary>
        private byte[]      m_TempByte256   = new byte[256];
        
        // 构造函数
        public DataStreamReaderXCFile(string filePath)
        {
            m_File      = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
            m_FileLen   = (int)m_File.Length;

            // 读取文件头 记住游标位置
            ReadHead();
            ReadFieldComment();
            ReadFieldType();
            ReadFieldName();

            // ReadHead must run first, because the section readers rely on m_Col and the section
            // lengths it fills; the name map needs m_SchemeNames.
            BuildSchemeNameColMap();
        }

        public int GetRowCount()
        {
            // Subtracts the comment, type and name rows; for example, m_Row 13 gives 10 data rows.
            return m_Row - SCHEME_ROW_COUNT;
        }

        public string[] GetSchemeName()
        {
            return m_SchemeNames;
        }

        public FieldType[] GetFieldTypes()
        {
            return m_FieldTypes;
        }

        public int[] GetFieldIndex(Dictionary<string, int> fieldSourceMap)
        {
            // One entry per file column, holding the caller's index for that column name or -1;
            // for example, file names [id, hp] with map {hp: 0} give [-1, 0].
            int[] columns = new int[m_Col];

            for (int i = 0; i < m_Col; i++)
            {
                string name = m_SchemeNames[i];
                if (fieldSourceMap.ContainsKey(name))
                    columns[i] = fieldSourceMap[name];
                else
                    columns[i] = -1;
            }

            return columns;
        }

        public void CheckFieldMatch(Dictionary<string, int> fieldSourceMap, string tableName)
        {
            // Only logs: a warning for each file column absent from the map, then an error for
            // each map key absent from the file; nothing is thrown.
            for (int i = 0; i < m_Col; i++)
            {
                string name = m_SchemeNames[i];
                if (!fieldSourceMap.ContainsKey(name))
                {
                    Debugger.LogWarning(string.Format("Found a new Field :{0} In {1}", name, tableName));
                }
            }

            foreach (string fieldName in fieldSourceMap.Keys)
            {
                bool hasField = false;
                for (int i = 0; i < m_SchemeNames.Length; ++i)
                {
                    if (m_SchemeNames[i].Equals(fieldName))
                    {
                        hasField = true;
                        break;
                    }
                }

                if (!hasField)
                {
                    Debugger.LogError(string.Format("Field :{0}  removed In {1}", fieldName, tableName));
                }
            }

        }

        /// <summary>
        /// Called before each field: it returns the column about to be read, or -1 once every
        /// column is consumed, and in that case it resets m_CurCol to 0 for the next row.
        /// </summary>
        public int MoreFieldOnRow()
        {
            if(m_CurCol >= m_Col)
            {
                m_CurCol = 0;
                return -1;
            }

            return m_CurCol;
        }

        public FieldType NextFiledType()
        {
            // Expects m_CurCol below m_Col, as a non-negative MoreFieldOnRow result ensures.
            return m_FieldTypes[m_CurCol];
        }
        
        public void SkipField()
        {
            // At or past the end of the file nothing is consumed and m_CurCol does not advance.
            if (m_File == null || m_Cur >= m_FileLen)
                return;

            byte head  = GetByte(m_Cur);
            // The type comes from the low nibble; for a string, the high nibble says how many
            // bytes hold its length.
            int  type  = (head & 0b00001111);
            int  lengthSize = (head & 0b11110000) >> 4;
            // The head byte is consumed before the payload; INT0TYPE and unlisted codes fall
            // through the switch having consumed only this byte.
            m_Cur ++;

            switch(type)
            {
                case INT1TYPE: 
                    m_Cur += 1;
                    break;

                case INT2TYPE:
                    m_Cur += 2; break;
                case INT3TYPE:
                    m_Cur += 3;
                    break;

                case INT4TYPE:
                    m_Cur += 4;
                    break;
                case INT5TYPE:
                    m_Cur += 5;
                    break;
                case INT6TYPE:
                    m_Cur += 6;
                    break;
                case INT7TYPE:
                    m_Cur += 7;
                    break;
                case INT8TYPE:
                    m_Cur += 8;
                    break;
                case FLOATTYPE:
                    m_Cur += 4;
                    break;
                case VECTOR2TYPE:
                    m_Cur += 8;
                    break;
                case VECTOR3TYPE:
                    m_Cur += 12;
                    break;
                    
                case STRINGTYPE:
                    {
                        int txtLen = 0;
                        // A lengthSize of 0 means an empty string with no length prefix.
                        if (lengthSize == 1)
                            txtLen = ReadInt1();
                        else if (lengthSize == 2)
                            txtLen = ReadInt2();
                        else if (lengthSize == 3)
                            txtLen = ReadInt3();
                        else if (lengthSize == 4)
                            txtLen = ReadInt4();

                        // The text bytes are stepped over without being decoded.
                        m_Cur += txtLen;
                    }break;
            }

            m_CurCol ++;
        }

        public void ParseDataRowHead()
        {
            // The row length counts from this prefix offset, so it includes the prefix's own 2
            // bytes.
            m_CurRowOffset  = m_Cur;
            m_CurRowLength  = ReadInt2();
            m_CurCol        = 0;
        }
        
        public void SkipToNextDataRow()
        {
            // For example, a row whose prefix sits at 100 with length 30 puts the next row at 130,
            // however many of its fields were read.
            m_Cur           = m_CurRowOffset + m_CurRowLength;
            m_CurCol        = 0;
        }

        public int GetCurRowDataOffset()
        {
            // The first field's head byte follows the 2-byte length prefix; for the row above this
            // gives 102.
            return m_CurRowOffset + 2;
        }

        public void BeginDataRow(int cursor)
        {
            // Lets a caller return to an offset saved from GetCurRowDataOffset and read that row
            // again from column 0.
            m_Cur           = cursor ;
            m_CurCol        = 0;
        }

        public int ReadInt()
        {
            if (m_File == null || m_Cur >= m_FileLen)
                return 0;

            // Only codes 0 to 4 are decoded; any other code yields 0 with only the head byte
            // consumed.
            int  type = GetByte(m_Cur) & 0b00001111;
            m_Cur ++;
            int val = 0;
            switch (type)
            {
                case INT0TYPE: val = 0; break;
                case INT1TYPE: val = ReadInt1(); break;
                case INT2TYPE: val = ReadInt2(); break;
                case INT3TYPE: val = ReadInt3(); break;
                case INT4TYPE: val = ReadInt4(); break;
            }
            m_CurCol ++;
            
            return val;
        }

        public Int64 ReadInt64()
        {
            if (m_File == null || m_Cur >= m_FileLen)
                return 0;

            int type = GetByte(m_Cur) & 0b00001111;
            m_Cur++;
            Int64 val = 0;
            switch (type)
            {
                case INT0TYPE: val = 0; break;
                case INT1TYPE: val = ReadInt1(); break;
                case INT2TYPE: val = ReadInt2(); break;
                case INT3TYPE: val = ReadInt3(); break;
                case INT4TYPE: val = ReadInt4(); break;
                case INT5TYPE: val = ReadInt5(); break;
                case INT6TYPE: val = ReadInt6(); break;
                case INT7TYPE: val = ReadInt7(); break;
                case INT8TYPE: val = ReadInt8(); break;
            }
            m_CurCol++;

            return val;
        }

        public int ReadCurRowInt(string schemeName)
        {
            // The state is saved before skipping; when the name lookup fails, nothing has moved
            // yet, so returning without RestoreState leaves the state intact.
            CacheState();
            if(!SkipToCurRowSchemeNameCol(schemeName))
                return 0;

            // SkipToCurRowSchemeNameCol counts columns from the current cursor, so this reads the
            // named column only when the cursor sits at the row's first field.
            int result = ReadInt();

            // Puts the cursor and column back, so sequential field reading is unaffected by the
            // lookup.
            RestoreState();

            return result;
        }


        public bool ReadBool()
        {
            if (m_File == null || m_Cur >= m_FileLen)
                return false;

            byte type = (byte)(GetByte(m_Cur) & 0b00001111);
            m_Cur ++;
            int val=0;
            // Only a one-byte payload is read, and it is sign-extended: 0x01 gives true, while
            // 0xFF gives -1 and so false. Other codes give false with only the head byte consumed.
            if(type == INT1TYPE)
                val = ReadInt1();
            m_CurCol ++;

            return val > 0 ;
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
            if (m_File == null || m_Cur >= m_FileLen)
                return Vector3.zero;

            byte  type = (byte)(GetByte(m_Cur) & 0b00001111);
            m_Cur ++ ;

            // The head byte is already consumed when this throws, so the cursor is left one byte
            // into the field.
            if (type != VECTOR3TYPE)
                throw new Exception("Type Mismatch Must be Vector3");

            // Components are stored big-endian, 4 bytes each, 12 bytes in all.
            float x = ReadSingleBigEndian(m_File, m_Cur); m_Cur += 4; 
            float y = ReadSingleBigEndian(m_File, m_Cur); m_Cur += 4; 
            float z = ReadSingleBigEndian(m_File, m_Cur); m_Cur += 4; 

            m_CurCol ++;

            return new Vector3(x, y, z);
        }

        public Vector3 ReadCurRowVector3(string schemeName)
        {
            CacheState();
            if (!SkipToCurRowSchemeNameCol(schemeName))
                return Vector3.zero;

            Vector3 result=ReadVector3();

            RestoreState();

            return result;
        }

        public Vector2 ReadVector2()
        {
            if (m_File == null || m_Cur >= m_FileLen)
                return Vector2.zero;

            byte  type = (byte)(GetByte(m_Cur) & 0b00001111);
            m_Cur ++ ;

            if (type != VECTOR2TYPE)
                throw new Exception("Type Mismatch Must be Vector2");

            float x = ReadSingleBigEndian(m_File, m_Cur); m_Cur += 4; 
            // Two big-endian 4-byte floats, 8 bytes in all.
            float y = ReadSingleBigEndian(m_File, m_Cur); m_Cur += 4; 

            m_CurCol ++;

            return new Vector2(x, y);
        }

        public Vector2 ReadCurRowVector2(string schemeName)
        {
            CacheState();
            if (!SkipToCurRowSchemeNameCol(schemeName))
                return Vector2.zero;

            Vector2 result=ReadVector2();

            RestoreState();

            return result;
        }

        public float ReadFloat()
        {
            if (m_File == null || m_Cur >= m_FileLen)
                return 0;

            byte  type = (byte)(GetByte(m_Cur) & 0b00001111);
            m_Cur ++ ;

            if (type != FLOATTYPE)
                throw new Exception("Type Mismatch Must be Float");

            // One big-endian 4-byte float.
            float f = ReadSingleBigEndian(m_File, m_Cur); m_Cur += 4; 
            m_CurCol ++;

            return f;
        }

        public float ReadCurRowFloat(string schemeName)
        {
            CacheState();

            if(!SkipToCurRowSchemeNameCol(schemeName))
                return 0;

            float result=ReadFloat();

            RestoreState();

            return result;
        }

        public string ReadString()
        {
            if (m_File == null || m_Cur >= m_FileLen)
                return string.Empty;

            byte  head  = GetByte(m_Cur);
            int  type  = (head & 0b00001111);
            int  lengthSize = (head & 0b11110000) >> 4;
            int  txtLen= 0;
            m_Cur ++ ;

            if (type != STRINGTYPE)
                throw new Exception("Type Mismatch Must be String");

            string value = string.Empty;
            // A lengthSize of 0 means an empty string with no length bytes; values above 4 also
            // leave the length at 0.
            if (lengthSize == 0)
                txtLen = 0;
            else if (lengthSize == 1)
                txtLen = ReadInt1();
            else if (lengthSize == 2)
                txtLen = ReadInt2();
            else if (lengthSize == 3)
                txtLen = ReadInt3();
            else if (lengthSize == 4)
                txtLen = ReadInt4();

            // The payload is decoded as UTF-8; if it runs past the end of the file, GetString
            // returns empty but the cursor still advances by txtLen.
            value = GetString(m_Cur, txtLen);
            m_Cur += txtLen;
            m_CurCol ++;

            return value;
        }

        public string ReadCurRowString(string schemeName)
        {
            CacheState();
            if (!SkipToCurRowSchemeNameCol(schemeName))
                return string.Empty;

            string result=ReadString();

            RestoreState();

            return result;
        }

        // 释放
        public void Dispose()
        {
            // After this every read path sees a null stream and returns its default value.
            m_File.Close();
            m_File = null;
            m_FileLen = 0;
        }


        void ReadHead()
        {
            // Starts from offset 0, set in the field initializer, and steps over the 4-byte file
            // tag.
            m_Cur += FILE_TAG_LEN;

            // Six big-endian 4-byte counts follow, ending at FIXED_HEADER_LEN.
            m_Col               = ReadInt4();
            m_Row               = ReadInt4();
            m_FieldCommentLen   = ReadInt4();
            m_FieldTypeLen      = ReadInt4();
            m_FieldNameLen      = ReadInt4();
            m_DataLen           = ReadInt4();
        }

        void SkipHeadAndField()
        {
            // The data rows start right after the fixed header and the three header sections.
            m_Cur = FIXED_HEADER_LEN + m_FieldCommentLen + m_FieldTypeLen + m_FieldNameLen;
        }

        void ReadFieldComment()
        {
            // Each section reader sets its start absolutely from the header lengths, so it does
            // not depend on where the previous reader stopped.
            m_Cur = FIXED_HEADER_LEN;

            m_Comments = new string[m_Col];

            for (int i = 0; i < m_Col; i++)
            {
                m_Comments[i] = ReadString();
            }

            // The cursor is moved to the section end given by the header length, not to wherever
            // the m_Col string reads stopped.
            m_Cur       = FIXED_HEADER_LEN + m_FieldCommentLen;
            m_CurCol    = 0;

        }

        void ReadFieldType()
        {
            m_Cur = FIXED_HEADER_LEN + m_FieldCommentLen;

            m_FieldTypes = new FieldType[m_Col];
            for (int i = 0; i < m_Col; i++)
            {
                string typeStr =  ReadString();
                // Type names match case-insensitively, and "byte" shares FieldType.Int with "int".
                switch(typeStr.ToLower())
                {   
                    case "bool":    m_FieldTypes[i] = FieldType.Bool; break;
                    case "byte":    m_FieldTypes[i] = FieldType.Int; break;
                    case "int":     m_FieldTypes[i] = FieldType.Int; break;
                    case "float":   m_FieldTypes[i] = FieldType.Float; break;
                    case "string":  m_FieldTypes[i] = FieldType.String; break;
                    case "vector2":   m_FieldTypes[i] = FieldType.Vector2; break;
                    case "vector3": m_FieldTypes[i] = FieldType.Vector3; break;
                    case "int64":   m_FieldTypes[i] = FieldType.Int64; break;    
                    // An unrecognised type name is recorded as FieldType.Unkown rather than
                    // rejected.
                    default:        m_FieldTypes[i] = FieldType.Unkown; break;
                }
            }

            // This leaves the cursor at the start of the field-name section.
            m_Cur    = FIXED_HEADER_LEN + m_FieldCommentLen + m_FieldTypeLen;
            m_CurCol = 0;
        }

        void ReadFieldName()
        {
            m_Cur = FIXED_HEADER_LEN + m_FieldCommentLen + m_FieldTypeLen;
            m_SchemeNames = new string[m_Col];

            for (int i = 0; i < m_Col; i++)
            {
                // These names feed GetFieldIndex, CheckFieldMatch and the name-to-column map.
                m_SchemeNames[i] = ReadString();
            }

            // After the constructor, the cursor rests here, at the first data row's length prefix.
            m_Cur    = FIXED_HEADER_LEN + m_FieldCommentLen + m_FieldTypeLen + m_FieldNameLen;
            m_CurCol = 0;

        }

        /// <summary>
        /// Maps a wire type code to a FieldType: codes 0 to 4 give Int and 5 to 8 give Int64.
        /// STRINGTYPE and any unlisted code fall through to String.
        /// </summary>
        FieldType GetFieldType(int typeVal)
        {
            switch (typeVal)
            {
                case INT0TYPE:
                case INT1TYPE:
                case INT2TYPE:
                case INT3TYPE:
                case INT4TYPE:
                    return FieldType.Int;

                case INT5TYPE:
                case INT6TYPE:
                case INT7TYPE:
                case INT8TYPE:
                    return FieldType.Int64;

                case FLOATTYPE:
                    return FieldType.Float;

                case VECTOR2TYPE:
                    return FieldType.Vector2;

                case VECTOR3TYPE:
                    return FieldType.Vector3;


            }

            return FieldType.String;
        }

        float ReadSingleBigEndian(FileStream fileStream, int offset)
        {
            return ReadSingle(fileStream, offset, false);
        }

        float ReadSingleLittleEndian(FileStream fileStream, int offset)
        {
            return ReadSingle(fileStream, offset, true);
        }

        float ReadSingle(FileStream fileStream, int offset, bool littleEndian)
        {
            // GetByte4 returns the shared scratch buffer, so the swap below changes that buffer in
            // place.
            byte[] temp = GetByte4(offset);
            
            // The bytes are reversed only when the file order differs from the machine order; for
            // big-endian data on a little-endian machine, bytes A B C D become D C B A.
            if (BitConverter.IsLittleEndian != littleEndian)
            {
                Byte swap = temp[0];
                temp[0] = temp[3];
                temp[3] = swap;

                swap = temp[1];
                temp[1] = temp[2];
                temp[2] = swap;
            }

            return BitConverter.ToSingle( temp, 0 );   
        }

        int ReadInt1()
        {
            // The sbyte cast sign-extends the byte: 0x7F gives 127 and 0xFF gives -1.
            sbyte val = (sbyte)GetByte(m_Cur);
            m_Cur++;
            return val;
        }

        Int16 ReadInt2()
        {
            byte[] bVal= GetByte2(m_Cur);
            m_Cur += 2;

            // BitConverter reads the bytes in machine order, and NetworkToHostOrder turns the
            // result into a big-endian decode: bytes 01 02 give 258.
            Int16 val = BitConverter.ToInt16(bVal, 0);
            return IPAddress.NetworkToHostOrder(val);
        }

        int ReadInt3()
        {
            int val = 0;
            byte[] aryVal = GetByte3(m_Cur);
            // A set top bit extends the sign into the fourth byte; the shift is 3 × 8 = 24,
            // because multiplication binds tighter than the shift.
            if ((aryVal[0] & 0b10000000) == 0)
                val = 0;
            else
                val = (int)0xff << 3 * 8;

            // For example, bytes FF FF FE give 0xFF000000 | 0xFFFFFE, which is -2.
            val |= ((int)aryVal[0]) << 2 * 8;
            val |= ((int)aryVal[1]) << 1 * 8;
            val |= ((int)aryVal[2]);

            m_Cur += 3 ;

            return val;
        }

        Int32 ReadInt4()
        {
            byte[] bVal = GetByte4(m_Cur);
            m_Cur += 4;
            Int32 val = BitConverter.ToInt32(bVal, 0);
            return IPAddress.NetworkToHostOrder(val);
        }

        Int64 ReadInt5()
        {
            byte[] bVal = GetByte5(m_Cur);
            m_Cur += 5;
            return ToInt64BigEndian(bVal);
        }

        Int64 ReadInt6()
        {
            byte[] bVal = GetByte6(m_Cur);
            m_Cur += 6;
            return ToInt64BigEndian(bVal);

        }

        Int64 ReadInt7()
        {
            byte[] bVal = GetByte7(m_Cur);
            m_Cur += 7;
            return ToInt64BigEndian(bVal);

        }

        /// <summary>
        /// A 5- to 7-byte big-endian signed integer, with the sign of the first byte extended into
        /// the upper bytes, as DataStreamReaderXCData reads it.
        /// </summary>
        static Int64 ToInt64BigEndian(byte[] bytes)
        {
            // For example, bytes 80 00 00 00 00 start from -1, become -128 after the first byte,
            // then shift four more times to -2^39, the smallest 5-byte value.
            Int64 val = (bytes[0] & 0x80) == 0 ? 0 : -1;
            for (int i = 0; i < bytes.Length; i++)
            {
                val = (val << 8) | bytes[i];
            }
            return val;
        }

        Int64 ReadInt8()
        {
            byte[] bVal = GetByte8(m_Cur);
            m_Cur += 8;
            // Machine-order read plus NetworkToHostOrder gives a big-endian decode of all 8 bytes,
            // with no separate sign handling needed.
            Int64 val = BitConverter.ToInt64(bVal, 0);
            return IPAddress.NetworkToHostOrder(val);
        }




        void BuildSchemeNameColMap()
        {
            if (m_SchemeNames == null)
                return;

            m_SchemeNameColMap = new Dictionary<string, int>();
            for(int i = 0; i < m_SchemeNames.Length; ++i)
            {
                // With a duplicate column name, the later column overwrites the earlier one, so
                // lookups find the last.
                m_SchemeNameColMap[m_SchemeNames[i]] = i;    
            }
        }

        int GetSchemeNameCol(string name)
        {
            if(m_SchemeNameColMap == null)
                return -1;

            if(m_SchemeNameColMap.ContainsKey(name))
                return m_SchemeNameColMap[name];

            return -1;
        }

        bool SkipToCurRowSchemeNameCol(string name)
        {
            // Returns false before any skip when the name is unknown, which leaves the cursor
            // untouched.
            int targetCol = GetSchemeNameCol(name);
            if(targetCol < 0)
                return false;

            if(targetCol >= m_Col)
                return false;

            // Skips targetCol whole fields from the current position; for example, target column 3
            // runs SkipField three times and stops on column 3's head byte, with m_CurCol advanced
            // by 3.
            for(int i = 0; i < targetCol; ++i)
            {
                SkipField();
            }

            return true;
        }
        
        void CacheState()
        {
            // Also saves the row offset and length, so a restore undoes any row movement made
            // between the two calls.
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


        private byte GetByte(int pos)
        {
            if (m_File == null || pos >= m_FileLen)
                return 0;

            // Seeks only when the stream is elsewhere, so consecutive reads at the cursor avoid a
            // seek.
            if(m_File.Position != pos)
            {
                m_File.Seek(pos, SeekOrigin.Begin);
            }

            return (byte)m_File.ReadByte();
        }

        private byte[] GetByte2(int pos)
        {
            // The buffer is zeroed first, so reads past the end, or short reads, leave zeros in
            // the bytes not filled.
            m_TempByte2[0] = 0;
            m_TempByte2[1] = 0;

            if (m_File == null || pos >= m_FileLen)
                return m_TempByte2;

            if(m_File.Position != pos)
            {
                m_File.Seek(pos, SeekOrigin.Begin);
            }

            // Read may fill fewer than 2 bytes near the end of the file; the remaining bytes stay
            // zero from the clearing above.
            m_File.Read(m_TempByte2, 0, 2);

            return m_TempByte2;
        }

        private byte[] GetByte3(int pos)
        {
            m_TempByte3[0] = 0;
            m_TempByte3[1] = 0;
            m_TempByte3[2] = 0;

            if (m_File == null || pos >= m_FileLen)
                return m_TempByte3;

            if(m_File.Position != pos)
            {
                m_File.Seek(pos, SeekOrigin.Begin);
            }

            m_File.Read(m_TempByte3, 0, 3);

            return m_TempByte3;
        }


        private byte[] GetByte4(int pos)
        {
            m_TempByte4[0] = 0;
            m_TempByte4[1] = 0;
            m_TempByte4[2] = 0;
            m_TempByte4[3] = 0;

            if (m_File == null || pos >= m_FileLen)
                return m_TempByte4;

            if(m_File.Position != pos)
            {
                m_File.Seek(pos, SeekOrigin.Begin);
            }

            m_File.Read(m_TempByte4, 0, 4);

            return m_TempByte4;
        }

        private byte[] GetByte5(int pos)
        {
            m_TempByte5[0] = 0;
            m_TempByte5[1] = 0;
            m_TempByte5[2] = 0;
            m_TempByte5[3] = 0;
            m_TempByte5[4] = 0;

            if (m_File == null || pos >= m_FileLen)
                return m_TempByte5;

            if (m_File.Position != pos)
            {
                m_File.Seek(pos, SeekOrigin.Begin);
            }

            m_File.Read(m_TempByte5, 0, 5);

            return m_TempByte5;
        }

        private byte[] GetByte6(int pos)
        {
            m_TempByte6[0] = 0;
            m_TempByte6[1] = 0;
            m_TempByte6[2] = 0;
            m_TempByte6[3] = 0;
            m_TempByte6[4] = 0;
            m_TempByte6[5] = 0;

            if (m_File == null || pos >= m_FileLen)
                return m_TempByte6;

            if (m_File.Position != pos)
            {
                m_File.Seek(pos, SeekOrigin.Begin);
            }

            m_File.Read(m_TempByte6, 0, 6);

            return m_TempByte6;
        }

        private byte[] GetByte7(int pos)
        {
            m_TempByte7[0] = 0;
            m_TempByte7[1] = 0;
            m_TempByte7[2] = 0;
            m_TempByte7[3] = 0;
            m_TempByte7[4] = 0;
            m_TempByte7[5] = 0;
            m_TempByte7[6] = 0;

            if (m_File == null || pos >= m_FileLen)
                return m_TempByte7;

            if (m_File.Position != pos)
            {
                m_File.Seek(pos, SeekOrigin.Begin);
            }

            m_File.Read(m_TempByte7, 0, 7);

            return m_TempByte7;
        }

        private byte[] GetByte8(int pos)
        {
            m_TempByte8[0] = 0;
            m_TempByte8[1] = 0;
            m_TempByte8[2] = 0;
            m_TempByte8[3] = 0;
            m_TempByte8[4] = 0;
            m_TempByte8[5] = 0;
            m_TempByte8[6] = 0;
            m_TempByte8[7] = 0;

            if (m_File == null || pos >= m_FileLen)
                return m_TempByte8;

            if (m_File.Position != pos)
            {
                m_File.Seek(pos, SeekOrigin.Begin);
            }

            m_File.Read(m_TempByte8, 0, 8);

            return m_TempByte8;
        }


        private string GetString(int pos, int len)
        {
            // A run that would pass the end of the file yields an empty string and reads nothing.
            if (m_File == null || pos + len > m_FileLen)
                return string.Empty;

            byte[] aryVal = null;
            // For example, a 300-byte string gets its own array, while a 20-byte one reuses the
            // 256-byte scratch buffer.
            if (len > m_TempByte256.Length)
            {
                aryVal = new byte[len];
            }
            else
            {
                Array.Clear(m_TempByte256, 0, m_TempByte256.Length);
                aryVal = m_TempByte256;
            }

            if(m_File.Position != pos)
            {
                m_File.Seek(pos, SeekOrigin.Begin);
            }

            m_File.Read(aryVal, 0, len);

            // Only the first len bytes are decoded, so leftover bytes in the shared buffer never
            // reach the result.
            return System.Text.Encoding.UTF8.GetString(aryVal, 0, len);
      }

    }
}
