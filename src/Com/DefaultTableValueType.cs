/*
 * Every field starts at byte 0, so all share one storage: the struct is as wide as its biggest
 * member and writing one field overwrites the others.
 */
using System.Runtime.InteropServices;


namespace Com
{
    /// <summary>
    /// 用来表示一张表格，保证表格的列都是固定类型的
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    internal struct DefaultTableValueType
    {
        [FieldOffset(0)]
        public bool ValueBool;

        [FieldOffset(0)]
        public int ValueInt32;

        [FieldOffset(0)]
        public long ValueInt64;

        [FieldOffset(0)]
        public float ValueFloat;

        [FieldOffset(0)]
        public double ValueDouble;

        [FieldOffset(0)]
        public UnityEngine.Vector2 Vector2Object;

        /// <summary>
        /// Widest member, three floats; after setting it, ValueFloat reads its x component.
        /// </summary>
        [FieldOffset(0)]
        public UnityEngine.Vector3 Vector3Object;
    }
}
