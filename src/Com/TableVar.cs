/*
 * Defines a tagged value holding one of several kinds (bool, int, long, float, double, string, 2D
 * or 3D vector) and a fixed-length list of such values. TableVar records its kind in a type tag:
 * non-string kinds go in a storage struct and strings in a separate reference field. Each typed
 * getter returns that kind's zero value when the tag differs, and each setter retags the value.
 * TableVarList wraps an array of these. Out-of-range reads return zero values. A setter either
 * replaces a slot of another kind or, with checkType, leaves it unchanged.
 */
using UnityEngine;

namespace Com {
	//=============================================================
	/// <summary>
	/// 表格变量
	/// </summary>
	public struct TableVar {
		/// <summary>
		/// Tag that says which field holds the value; its default None marks a zero TableVar.
		/// </summary>
		private TableVarType		m_TableVarType;
		/// <summary>
		/// Used only by the String kind; the other constructors set it to null.
		/// </summary>
		private string				m_RefStr;
		/// <summary>
		/// Holds the non-string kinds; only the member matching the tag is ever read back.
		/// </summary>
		private DefaultTableValueType m_TableValueData;

		/// <summary>
		/// A default struct has tag None, so isZero is true for it and every getter returns its
		/// zero.
		/// </summary>
		public static TableVar zero		{ get { return new TableVar(); } }
		
		public bool isZero				{ get { return m_TableVarType == TableVarType.None; } }
		public TableVarType type		{ get { return m_TableVarType; } }

		/// <summary>
		/// A getter for a kind other than the tag gives that kind's zero, not a conversion:
		/// TableVar(5).boolValue is false. A setter retags, so after boolValue = true, intValue
		/// reads 0.
		/// </summary>
		public bool boolValue			{
			get {
				if (m_TableVarType == TableVarType.Bool) {
					return m_TableValueData.ValueBool;
				}
				return false;
			}
			set {
				m_TableVarType = TableVarType.Bool;
				m_TableValueData.ValueBool = value;
			}
		}

		public int intValue			{
			get {
				if (m_TableVarType == TableVarType.Int32) {
					return m_TableValueData.ValueInt32;
				}
				return 0;
			}
			set {
				m_TableVarType = TableVarType.Int32;
				m_TableValueData.ValueInt32 = value;
			}
		}

		public long longValue			{
			get {
				if (m_TableVarType ==TableVarType.Int64) {
					return m_TableValueData.ValueInt64;
				}
				return 0L;
			}
			set {
				m_TableVarType = TableVarType.Int64;
				m_TableValueData.ValueInt64 = value;
			}
		}

		public float floatValue		{
			get {
				if (m_TableVarType == TableVarType.Float) {
					return m_TableValueData.ValueFloat;
				}
				return 0f;
			}
			set {
				m_TableVarType = TableVarType.Float;
				m_TableValueData.ValueFloat = value;
			}
		}

		public double doubleValue      {
			get {
				if (m_TableVarType == TableVarType.Double) {
					return m_TableValueData.ValueDouble;
				}
				return 0.0;
			}
			set {
				m_TableVarType = TableVarType.Double;
				m_TableValueData.ValueDouble = value;
			}
		}


		/// <summary>
		/// Unlike the string constructor, this setter keeps a null as given, so stringValue can
		/// return null; StringEquals treats that the same as an empty string.
		/// </summary>
		public string stringValue	{
			get {
				if (m_TableVarType == TableVarType.String) {
					return m_RefStr;
				}
				return string.Empty;
			}
			set {
				m_TableVarType = TableVarType.String;
				m_RefStr = value;
			}
		}

		public Vector2 vector2Value {
			get {
				if (m_TableVarType == TableVarType.Vector2) {
					return m_TableValueData.Vector2Object;
				}
				return Vector2.zero;
			}
			set {
				m_TableVarType = TableVarType.Vector2;
				m_TableValueData.Vector2Object = value;
			}
		}

		public Vector3 vector3Value
		{
			get {
				if (m_TableVarType == TableVarType.Vector3) {
					return m_TableValueData.Vector3Object;
				}
				return Vector3.zero;
			}
			set {
				m_TableVarType = TableVarType.Vector3;
				m_TableValueData.Vector3Object = value;
			}
		}

		/// <summary>
		/// Compares as strings only. Any non-String kind counts as empty, so TableVar(3),
		/// TableVar(false) and TableVar("") are all equal. Two non-empty strings are compared by
		/// ordinal content.
		/// </summary>
		public bool StringEquals(TableVar other) {
			var isThisStrEmpty = IsEmptyString();
			var isOtherStrEmpty = other.IsEmptyString();
			// Exactly one side empty means the two cannot match.
			if (isThisStrEmpty != isOtherStrEmpty) {
				return false;
			}
			if (isThisStrEmpty && isOtherStrEmpty) {//都是空的情况
				return true;
			}
			//都不为空的情况, 相等于直接相等即可
			return stringValue == other.stringValue;
		}

		#region 构造相关
		/// <summary>
		/// Each constructor sets the tag, clears the string reference and fills only the storage
		/// member for its kind.
		/// </summary>
		public TableVar(bool value) {
			m_TableVarType = TableVarType.Bool;
			m_RefStr = null;
			m_TableValueData = new DefaultTableValueType();
			m_TableValueData.ValueBool = value;
		}

		public TableVar(int  value) {
			m_TableVarType = TableVarType.Int32;
			m_RefStr = null;
			m_TableValueData = new DefaultTableValueType();
			m_TableValueData.ValueInt32 = value;
		}

		public TableVar(long value) {
			m_TableVarType = TableVarType.Int64;
			m_RefStr = null;
			m_TableValueData = new DefaultTableValueType();
			m_TableValueData.ValueInt64 = value;
		}

		public TableVar(float value) {
			m_TableVarType = TableVarType.Float;
			m_RefStr = null;
			m_TableValueData = new DefaultTableValueType();
			m_TableValueData.ValueFloat = value;
		} 

		public TableVar(double value) {
			m_TableVarType = TableVarType.Double; 
			m_RefStr = null;
			m_TableValueData = new DefaultTableValueType();
			m_TableValueData.ValueDouble = value;
		}

		/// <summary>
		/// A null argument is stored as the empty string, so a value built this way never returns
		/// null from stringValue.
		/// </summary>
		public TableVar(string value) {
			m_TableVarType = TableVarType.String;
			m_RefStr = value == null ? string.Empty : value;
			m_TableValueData = new DefaultTableValueType();
		}

		public TableVar(Vector2 value) {
			m_TableVarType = TableVarType.Vector2;
			m_RefStr = null;
			m_TableValueData = new DefaultTableValueType();
			m_TableValueData.Vector2Object = value;
		}

		public TableVar(Vector3 value) {
			m_TableVarType = TableVarType.Vector3;
			m_RefStr = null;
			m_TableValueData = new DefaultTableValueType();
			m_TableValueData.Vector3Object = value;
		}
		#endregion

		/// <summary>
		/// Numbers and vectors use their default ToString, which for float and double follows the
		/// current culture; None and other unlisted tags give the empty string.
		/// </summary>
		public override string ToString() {
			switch(m_TableVarType) {
       			case TableVarType.Bool:		return m_TableValueData.ValueBool.ToString() ;
                case TableVarType.Int32:	return m_TableValueData.ValueInt32.ToString();
                case TableVarType.Int64:	return m_TableValueData.ValueInt64.ToString();
                case TableVarType.Float:	return m_TableValueData.ValueFloat.ToString();
                case TableVarType.Double:	return m_TableValueData.ValueDouble.ToString();
                case TableVarType.WideStr:
				case TableVarType.String:	return stringValue;
                case TableVarType.Vector2:	return m_TableValueData.Vector2Object.ToString();
				case TableVarType.Vector3:	return m_TableValueData.Vector3Object.ToString();
				default:					return string.Empty;
            }
		}

		/// <summary>
		/// This is true for every non-String kind as well as for a null String or one of length 0.
		/// </summary>
		private bool IsEmptyString() {
			return m_TableVarType != TableVarType.String || string.IsNullOrEmpty(stringValue);
		}
	}

	//=============================================================
	/// <summary>
	/// 动态参数列表
	/// </summary>
	public class TableVarList : ITableVarList {
        //方便进行字符串化
        private static System.Text.StringBuilder m_SB = new System.Text.StringBuilder();
		/// <summary>
		/// Replaced by the constructor and by Clear; new slots start as zero values with tag None.
		/// </summary>
		private TableVar[]  m_Values = new TableVar[0];

		/// <summary>
		/// Allocates len slots, all of kind None, so typed getters on them return zeros until a
		/// setter fills them; a negative len makes the array allocation throw.
		/// </summary>
		public TableVarList(int len) {
			m_Values = new TableVar[len];
		}

		public int count { get { return m_Values.Length; } }
		
		/// <summary>
		/// Drops every slot rather than zeroing them, so count becomes 0. Later reads return zero
		/// values, and setters at any index from 0 up do nothing.
		/// </summary>
		public void Clear()				{ m_Values = new TableVar[0]; }

        /// <summary>
        /// An index outside 0..count-1 gives None, the same tag a zero TableVar reports.
        /// </summary>
        public TableVarType GetTableVarType(int index) {
            return (index >=0 && index < m_Values.Length) ? m_Values[index].type : TableVarType.None;
        }

	    public TableVar GetTableVar(int index) {
            return (index >= 0 && index < m_Values.Length) ? m_Values[index] : TableVar.zero;
        }
		
		/// <summary>
		/// Each getter first checks the index and returns the kind's zero when it is out of range.
		/// Within range, the slot's own tag check also gives zero for a kind mismatch, e.g.
		/// GetInt32 on a Float slot returns 0.
		/// </summary>
		public bool GetBool(int index)	{
			return index >= 0 && index < m_Values.Length && m_Values[index].boolValue;
		}

		
		public int GetInt32(int index) {
			return (index >= 0 && index < m_Values.Length) ? m_Values[index].intValue : 0;
		}

		
		public long GetInt64(int index) {
			return (index >= 0 && index < m_Values.Length) ? m_Values[index].longValue : 0L;
		}

		
		public float GetFloat(int index) {
			return (index >= 0 && index < m_Values.Length) ? m_Values[index].floatValue : 0f;
		}

		
		public double GetDouble(int index) {
			return (index >= 0 && index < m_Values.Length) ? m_Values[index].doubleValue : 0.0;
		}

		
		public string GetString(int index) {
			return (index >= 0 && index < m_Values.Length) ? m_Values[index].stringValue : string.Empty;
		}

		
		public Vector2 GetVector2(int index) {
			return (index >= 0 && index < m_Values.Length) ? m_Values[index].vector2Value : Vector2.zero;
		}

		
		public Vector3 GetVector3(int index) {
			return (index >= 0 && index < m_Values.Length) ? m_Values[index].vector3Value : Vector3.zero;
		}

		
		/// <summary>
		/// With checkType, a slot of another kind is left unchanged. Without it, a mismatched slot
		/// is replaced by a new TableVar of this kind. A matching slot is updated in place: array
		/// elements are variables, so the property setter changes the stored struct, not a copy.
		/// </summary>
		public void SetBool(int index, bool value, bool checkType = false) {
			if (index >= m_Values.Length)
				return;
			if (checkType && m_Values[index].type != TableVarType.Bool)
				return;
			if (m_Values[index].type != TableVarType.Bool) {	//当原来是解析错误的Bool时, 直接设置新的结构
				m_Values[index] = new TableVar(value);
				return;
			}
			m_Values[index].boolValue = value;
		}

		
		public void SetInt(int index, int value, bool checkType=false) {
			if (index >= m_Values.Length)
				return;
			if (checkType && m_Values[index].type != TableVarType.Int32)
				return;
			if (m_Values[index].type != TableVarType.Int32) {	//当原来是解析错误的Number时, 直接设置新的结构
				m_Values[index] = new TableVar(value);
				return;
			}
			m_Values[index].intValue = value;
		}

		
		public void SetInt64(int index, long value, bool checkType=false) {
			if (index >= m_Values.Length)
				return;
			if (checkType && m_Values[index].type != TableVarType.Int64)
				return;
			if (m_Values[index].type != TableVarType.Int64) {	//当原来是解析错误的Number时, 直接设置新的结构
				m_Values[index] = new TableVar(value);
				return;
			}
			m_Values[index].longValue = value;
		}

		
		public void SetFloat(int index, float value, bool checkType=false) {
			if (index >= m_Values.Length)
				return;
			if (checkType && m_Values[index].type != TableVarType.Float)
				return;
			if (m_Values[index].type != TableVarType.Float) {	//当原来是解析错误的Number时, 直接设置新的结构
				m_Values[index] = new TableVar(value);
				return;
			}
			m_Values[index].floatValue = value;
		}

		
		public void SetDouble(int index, double value, bool checkType=false) {
			if (index >= m_Values.Length)
				return;
			if (checkType && m_Values[index].type != TableVarType.Double)
				return;
			if (m_Values[index].type != TableVarType.Double) {	//当原来是解析错误的Number时, 直接设置新的结构
				m_Values[index] = new TableVar(value);
				return;
			}
			m_Values[index].doubleValue = value;
		}

		
		/// <summary>
		/// A mismatched slot is rebuilt through the constructor, which turns null into the empty
		/// string; a matching slot is updated through the setter, which stores null as given.
		/// </summary>
		public void SetString(int index, string value, bool checkType=false) {
			if (index >= m_Values.Length)
				return;
			if (checkType && m_Values[index].type != TableVarType.String)
				return;
			if (m_Values[index].type != TableVarType.String) {	//当原来是解析错误的String时, 直接设置新的结构
				m_Values[index] = new TableVar(value);
				return;
			}
			m_Values[index].stringValue = value;
		}

		
		public void SetVector2(int index, Vector2 value, bool checkType = false) {
			if (index >= m_Values.Length)
				return;
			if (checkType && m_Values[index].type != TableVarType.Vector2)
				return;
			if (m_Values[index].type != TableVarType.Vector2) {	//当原来是解析错误的Vector2时, 直接设置新的结构
				m_Values[index] = new TableVar(value);
				return;
			}
			m_Values[index].vector2Value = value;
		}

		
		public void SetVector3(int index, Vector3 value, bool checkType=false) {
			if (index >= m_Values.Length)
				return;
			if (checkType && m_Values[index].type != TableVarType.Vector3)
				return;
			if (m_Values[index].type != TableVarType.Vector3) {	//当原来是解析错误的Vector3时, 直接设置新的结构
				m_Values[index] = new TableVar(value);
				return;
			}
			m_Values[index].vector3Value = value;
		}

		/// <summary>
		/// Writes each slot's text followed by a semicolon. An Int32 2 and a String "a" give
		/// "2;a;", and an empty list gives the empty string.
		/// </summary>
		public override string ToString() {
			// The builder is shared by every list, so resetting its length drops text left over
			// from the previous call.
			m_SB.Length = 0;
			for (int i = 0; i < m_Values.Length; ++i) {
				m_SB.Append (m_Values[i].ToString());
				m_SB.Append (";");
			}
			return m_SB.ToString ();
		}
	}
}
