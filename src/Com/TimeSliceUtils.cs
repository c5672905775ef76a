using UnityEngine;

namespace Com
{
    // TimeSlice Description
    // 1.横向时间分片负责全局时间片分配，不同功能组之间的分片缓解（主线程：帧开始→动作逻辑更新→脚步逻辑更新→‘帧’结束）
    public class TimeSliceUtils
    {
        public enum Reason
        {
            SceneLoad,
            TransitionLoad,
            CreateRole,
            Story,
            Conversation,
            GM,
        }

        public enum Type
        {
            None = 0,
            ResDestroy,
            ResUpdate,
            EffDestroy,

            EffCreate,
            ActionPit,
            CharStart,
            CharTemplateInstanceGenerate,
            CharAvatarGenerated,

            SceneObjCreate,
        }

        private class Info
        {
            public Type type = Type.None;
            public long maxCost = 0;
            public bool canWorkWithLoadThread = true;
            public bool canWorkOutOfTotal = false;

            // 生命周期相关
            public long usedCost = 0;
            public long beginTicks = 0;
            public string beginTag = string.Empty;
        }

        private static bool s_IsLoadThreadWorking = false;

        private static long s_TotalCost = 0;
        private const long TOTAL_MAX_COST = 300000;

        private static int s_HardWorkReasonMask = 0;

        // 需要根据实际表现动态调整每个功能的maxCost，保证角色数目大的情况下各功能处理速度相当
        private static Info[] s_Infos = new Info[]{
            new Info () {type = Type.None,                          maxCost = 0,    canWorkWithLoadThread = false},
            new Info () {type = Type.ResDestroy,                    maxCost = 40000,   canWorkWithLoadThread = false},
            new Info () {type = Type.ResUpdate,                     maxCost = 60000},
            new Info () {type = Type.EffDestroy,                    maxCost = 20000,   canWorkWithLoadThread = false},
            new Info () {type = Type.EffCreate,                     maxCost = 80000,   canWorkWithLoadThread = false},

            new Info () {type = Type.ActionPit,                     maxCost = 60000},
            new Info () {type = Type.CharStart,                     maxCost = 40000},
            new Info () {type = Type.CharTemplateInstanceGenerate,  maxCost = 60000,    canWorkWithLoadThread = false},
            new Info () {type = Type.CharAvatarGenerated,           maxCost = 60000},

            new Info () {type = Type.SceneObjCreate,                maxCost = 40000,    canWorkOutOfTotal = true},
        };

        public static bool isHardWork
        {
            get { return s_HardWorkReasonMask != 0; }
        }

        public static void Reset()
        {
            s_IsLoadThreadWorking = false;

            s_TotalCost = 0;
            for (int i = 0; i < s_Infos.Length; ++i)
            {
                var info = s_Infos[i];

                info.usedCost = 0;

                info.beginTicks = 0;
                info.beginTag = string.Empty;
            }
        }

        public static void SetLoadThreadWorking()
        {
            s_IsLoadThreadWorking = true;
        }

        public static void SetHardWork(Reason reason, bool isHardWork)
        {
            if (isHardWork)
                s_HardWorkReasonMask |= (1 << (int)reason);
            else
                s_HardWorkReasonMask &= ~(1 << (int)reason);
        }

        public static bool CanWork(Type type)
        {
            if (type == Type.None)
                return false;

            if (s_HardWorkReasonMask != 0)
                return true;

            Info info = s_Infos[(int)type];
            if (s_TotalCost >= TOTAL_MAX_COST && !info.canWorkOutOfTotal)
                return false;
            if (s_IsLoadThreadWorking && !info.canWorkWithLoadThread)
                return false;

            return info.usedCost < info.maxCost;
        }

        public static void Begin(Type type, string tag)
        {
            if (type == Type.None)
                return;

            Info info = s_Infos[(int)type];

            if (info.beginTicks != 0 || !string.IsNullOrEmpty(info.beginTag))
            {
                Debugger.Assert(false, $"TimeSlice Begin/End not paired, Type:{type} CurTag:{tag} LastTag:{info.beginTag}");
            }
            else
            {
                info.beginTicks = System.DateTime.Now.Ticks;
                info.beginTag = tag;
            }
        }

        public static void End(Type type)
        {
            if (type == Type.None)
                return;

            Info info = s_Infos[(int)type];

            long delta = System.DateTime.Now.Ticks - info.beginTicks;
            if (delta > 10000000)
            {
#if UNITY_EDITOR
                if (info.type != Type.ActionPit)
                     Debugger.LogError($"TimeSlice [{info.type}] too slow [{info.beginTag}] [{delta/10000}ms]");
#endif
            }

            info.usedCost += delta;

            info.beginTicks = 0;
            info.beginTag = string.Empty;

            s_TotalCost += delta;
        }
    }
}
