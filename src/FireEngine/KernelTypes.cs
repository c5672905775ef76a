/*
 * Shared kernel definitions: the LogicEventCallBack delegate, the connection and option enums, the
 * VarType tags with an internal VarFlag, a value struct whose numeric fields overlap, and the
 * InitStage sequence.
 */
using System;
using UnityEngine;

namespace FireEngine
{
    /// <summary>
    /// The same delegate type that IKernel.AddDynamicCommand and RemoveDynamicCommand take as the
    /// listener.
    /// </summary>
    public delegate void LogicEventCallBack(IVarList args);

    public enum ConnectType
    {
        New, //新连接
        Reconnect, //重连
        Confirm, //新连接确认
    }

    /// <summary>
    /// No member is zero, so default(MotionState) is 0, which is not a named value.
    /// </summary>
    public enum MotionState
    {
        ClientRequest = 1, //客户端自反馈
    };

    public enum SoulOption
    {
        IPV6 = 0, //IPV6
        Verify = 1, //验证token
        MotionOpt = 2, //断线重连优化
        PerformanceStatisticalDeeply = 3, //性能统计优化
    }

    /// <summary>
    /// 数据变量的可选参数
    /// </summary>
    enum VarFlag : byte
    {
        None,
        StringInContainer, //字符串存储在容器中 仅当Var.type为String时有效
    };

    /// <summary>
    /// 数据变体类型
    /// </summary>
    public enum VarType : byte
    {
        /// <summary>
        /// Bool through Binary match TableVarType's first ten values, and Max (10) is one past
        /// Binary.
        /// </summary>
        None,
        Bool,
        Int32,
        Int64,
        Float,
        Double,
        String, //UT8
        WideStr, //Unicode LE
        UserData, //自定义
        Binary, //二进制

        Max,
    };

    /// <summary>
    /// 数据变体的容器
    /// 数据变体在做特殊存储操作和生命周期管理
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit, Size = 1)]
    struct DefaultValueType
    {
        /// <summary>
        /// All five fields start at offset 0 and share storage. Writing one field and reading
        /// another reinterprets the bits rather than converting them: after ValueFloat = 1.0f,
        /// ValueInt32 reads 1065353216.
        /// </summary>
        [System.Runtime.InteropServices.FieldOffset(0)] public bool ValueBool;

        [System.Runtime.InteropServices.FieldOffset(0)] public int ValueInt32;

        [System.Runtime.InteropServices.FieldOffset(0)] public long ValueInt64;

        [System.Runtime.InteropServices.FieldOffset(0)] public float ValueFloat;

        [System.Runtime.InteropServices.FieldOffset(0)] public double ValueDouble;
    };


    /// <summary>
    /// 初始化过程, Kernel启动由少到多的加载模块, 避免循环引用
    /// 有最后阶段完成后,初始化才算正式完成.
    /// </summary>
    enum InitStage
    {
        /// <summary>
        /// None (0) is the value an unassigned InitStage field holds.
        /// </summary>
        None,
        LogicInit,
        LuaInit,
    }
}
