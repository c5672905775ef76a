/*
 * Bit flags for character parts, one bit each, combined in All.
 */
using System;

namespace Com
{
    [Flags]
    public enum ECharPartType
    {
        None = 0,
        Hair = 1 << 0,
        Head = 1 << 1,
        Face = 1 << 2,
        Bodys = 1 << 3,
        Bodyp = 1 << 4,
        All = Hair | Head | Face | Bodys | Bodyp,   // 31
        /// <summary>
        /// Five, the number of parts; read as bits it equals Hair | Face.
        /// </summary>
        Count = 5,
    }
}
