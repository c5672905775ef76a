/*
 * Holds one tagged value. m_Type says which part is live, and the From helpers set the type
 * together with the matching union field or the string payload. ToString prints the number for
 * numeric types and the payload otherwise.
 */
namespace FireEngine
{
    /// <summary>
    /// One value of a VarList: its type, a number in the union, or a string/binary payload.
    /// </summary>
    public struct Var
    {
        internal VarType m_Type;
        internal VarFlag m_Flag;
        internal DefaultValueType m_Value;
        internal object m_Payload;

        public VarType type { get { return m_Type; } }

        internal static Var From(bool v) { var r = new Var { m_Type = VarType.Bool }; r.m_Value.ValueBool = v; return r; }
        internal static Var From(int v) { var r = new Var { m_Type = VarType.Int32 }; r.m_Value.ValueInt32 = v; return r; }
        internal static Var From(string v) { return new Var { m_Type = VarType.String, m_Payload = v }; }

        public override string ToString()
        {
            switch (m_Type)
            {
                case VarType.Bool: return m_Value.ValueBool.ToString();
                case VarType.Int32: return m_Value.ValueInt32.ToString();
                case VarType.Int64: return m_Value.ValueInt64.ToString();
                case VarType.Float: return m_Value.ValueFloat.ToString();
                case VarType.Double: return m_Value.ValueDouble.ToString();
                // Any other type prints its payload's ToString, or an empty string when there is
                // no payload.
                default: return m_Payload == null ? string.Empty : m_Payload.ToString();
            }
        }
    }
}
