using System.Collections.Generic;

namespace FireEngine
{
    /// <summary>
    /// Argument list of the kernel's commands and dumps. Values are appended with the operators:
    /// list &lt; a &lt; b appends a then b to the same list and returns it.
    /// </summary>
    public class VarList : IVarList
    {
        static readonly VarList s_Empty = new VarList();
        static readonly Stack<VarList> s_Pool = new Stack<VarList>();
        static readonly List<VarList> s_AutoList = new List<VarList>();

        readonly List<Var> m_Vars = new List<Var>();

        /// <summary>
        /// Shared list with no values, handed to handlers that get no arguments.
        /// </summary>
        public static VarList empty { get { return s_Empty; } }

        /// <summary>
        /// A list from the pool; it goes back at the end of the frame (AutoRelease).
        /// </summary>
        public static VarList AllocAutoVarList()
        {
            var list = s_Pool.Count > 0 ? s_Pool.Pop() : new VarList();
            s_AutoList.Add(list);
            return list;
        }

        public static void AutoRelease()
        {
            for (int i = 0; i < s_AutoList.Count; i++)
            {
                s_AutoList[i].m_Vars.Clear();
                s_Pool.Push(s_AutoList[i]);
            }
            s_AutoList.Clear();
        }

        public int count { get { return m_Vars.Count; } }

        public IVarList Clone()
        {
            var list = new VarList();
            list.m_Vars.AddRange(m_Vars);
            return list;
        }

        public VarType GetVarType(int index) { return m_Vars[index].type; }
        public Var GetVar(int index) { return m_Vars[index]; }

        public bool GetBool(int index)
        {
            var v = m_Vars[index];
            return v.type == VarType.Bool ? v.m_Value.ValueBool : GetInt64(index) != 0;
        }

        public int GetInt32(int index) { return (int)GetInt64(index); }

        public long GetInt64(int index)
        {
            var v = m_Vars[index];
            switch (v.type)
            {
                case VarType.Bool: return v.m_Value.ValueBool ? 1 : 0;
                case VarType.Int32: return v.m_Value.ValueInt32;
                case VarType.Int64: return v.m_Value.ValueInt64;
                case VarType.Float: return (long)v.m_Value.ValueFloat;
                case VarType.Double: return (long)v.m_Value.ValueDouble;
                default: return 0;
            }
        }

        public float GetFloat(int index) { return (float)GetDouble(index); }

        public double GetDouble(int index)
        {
            var v = m_Vars[index];
            switch (v.type)
            {
                case VarType.Float: return v.m_Value.ValueFloat;
                case VarType.Double: return v.m_Value.ValueDouble;
                default: return GetInt64(index);
            }
        }

        public string GetString(int index) { return m_Vars[index].ToString(); }

        public byte[] GetBinary(int index) { return m_Vars[index].m_Payload as byte[]; }

        public static VarList operator <(VarList l, int v) { l.m_Vars.Add(Var.From(v)); return l; }
        public static VarList operator <(VarList l, bool v) { l.m_Vars.Add(Var.From(v)); return l; }
        public static VarList operator <(VarList l, string v) { l.m_Vars.Add(Var.From(v)); return l; }
        // C# wants each < paired with a >; both append.
        public static VarList operator >(VarList l, int v) { return l < v; }
        public static VarList operator >(VarList l, bool v) { return l < v; }
        public static VarList operator >(VarList l, string v) { return l < v; }
    }
}
