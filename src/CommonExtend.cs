/*
 * Gives timers a callback guarded against exceptions, and gives IKernel extension methods that
 * take Com.CommandID values, plus coroutine helpers. The command methods cast the enum to int and
 * forward to the kernel's int-based overloads. The coroutine methods run routines on the
 * monobehaivor of the root object reached through LocalSystem.S, not on the caller's own object.
 */
using System;
using System.Collections;
using UnityEngine;
using FireEngine;

internal class TimerItem
{
    public string name;
    public float lastTime;
    public float interval;
    public OnTimer elapsed;
    public int count = -1;
    public bool isRemoved = false;

    /// <summary>
    /// Calls elapsed with the frame delta. An exception is logged with the timer's name and stack
    /// trace and is not rethrown, so a failing callback never reaches the caller.
    /// </summary>
    public void Run(float deltaTime)
    {
        try
        {
            if (elapsed != null)
            {
                elapsed(deltaTime);
            }
        }
        catch (Exception ex)
        {
            Debugger.LogErrorF("Timer Error! Timer name : {0} \n {1}", name, ex.StackTrace);
        }
    }
}

public static class KernelExtend
{
    public static void CommandDynamic(this IKernel kernel, Com.CommandID commandID, FireEngine.IVarList args = null)
    {
        // A null kernel is ignored here, unlike in AddDynamicCommand and RemoveDynamicCommand.
        if (kernel == null)
            return;

        kernel.CommandDynamic((int)commandID, args);
    }

    public static void AddDynamicCommand(this IKernel kernel, Com.CommandID commandID, LogicEventCallBack cb, int prior = 0)
    {
        kernel.AddDynamicCommand((int)commandID, cb, prior);
    }

    public static void RemoveDynamicCommand(this IKernel kernel, Com.CommandID commandID, LogicEventCallBack cb)
    {
        kernel.RemoveDynamicCommand((int)commandID, cb);
    }

    public static Coroutine StartCoroutineGlobal(this IKernel kernel, IEnumerator routine)
    {
        if (routine == null)
            return null;

        return (LocalSystem.S.root as LocalGameObject).monobehaivor.StartCoroutine(routine);
    }

    public static void StopCoroutineGlobal(this IKernel kernel, IEnumerator routine)
    {
        if (routine == null)
            return;

        (LocalSystem.S.root as LocalGameObject).monobehaivor.StopCoroutine(routine);
    }

    public static void StopCoroutineGlobal(this IKernel kernel, Coroutine routine)
    {
        if (routine == null)
            return;

        (LocalSystem.S.root as LocalGameObject).monobehaivor.StopCoroutine(routine);
    }
}
