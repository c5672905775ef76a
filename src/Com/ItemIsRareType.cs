/*
 * Rarity values; INVALID is -1, so a zero default reads as NORMAL, not invalid.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Com
{
    //稀有值的取值枚举
    public enum ItemIsRareType
    {
        IS_RARE_TYPE_INVALID = -1,
        IS_RARE_TYPE_NORMAL = 0,
        IS_RARE_TYPE_RARE = 1,
        IS_RARE_TYPE_NOT_RARE_BUT_EXCHANGE = 2
    }
}
