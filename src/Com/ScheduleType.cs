/*
 * Schedule types numbered from 1; Max, 7, is one past ActionPitCell's 6.
 */
using UnityEngine;

namespace Com
{
    public enum ScheduleType
    {
        Global = 1,         // 1分钟5ms
        CreateHeadUI = 2,   // 1分钟10ms
        CharTemplateGenerate = 3,
        CharAvatarGenerated = 4,
        CharWork = 5,
        ActionPitCell = 6,
        Max = 7,
    }
}
