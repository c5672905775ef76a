/*
 * Internal daily break types; INVALID is 0, the other two 1 and 2.
 */
using UnityEngine;

namespace Com
{
    internal enum CommBreakDailyType
    {
        BREAK_TYPE_INVALID = 0,
        BREAK_TYPE_RMBTREASURE = 1,
        BREAK_TYPE_LUCKYSIX = 2
    }
}
