using UnityEngine;

namespace Com
{
    /// <summary>
    /// Field values of the universal (extension) tables.
    /// </summary>
    public class TDUniversally
    {
        /// <summary>
        /// One field value of one kind. Each accessor reads its own slot, so reading another kind
        /// gives that kind's default instead of throwing.
        /// </summary>
        public class FieldData
        {
            private long m_Long;
            private float m_Float;
            private string m_String;
            private Vector3 m_Vector;

            public FieldData(bool v) { m_Long = v ? 1 : 0; }
            public FieldData(int v) { m_Long = v; }
            public FieldData(long v) { m_Long = v; }
            public FieldData(float v) { m_Float = v; }
            public FieldData(string v) { m_String = v; }
            public FieldData(Vector2 v) { m_Vector = v; }
            public FieldData(Vector3 v) { m_Vector = v; }

            public bool boolVal { get { return m_Long != 0; } }
            public int intVal { get { return (int)m_Long; } }
            public long longVal { get { return m_Long; } }
            public float floatVal { get { return m_Float; } }
            public string stringVal { get { return m_String; } }
            public Vector2 vector2Val { get { return m_Vector; } }
            public Vector3 vector3Val { get { return m_Vector; } }
        }
    }
}
