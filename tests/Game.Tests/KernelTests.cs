/*
 * Tests GameWorld and its kernel: the order and fault tolerance of module hooks, module lookup,
 * dynamic commands with priorities and changes made during a dispatch, world reset, global
 * coroutines and auto-released arg lists. GameWorld.gameKernel is static, so each StartWorld call
 * puts its modules on the same kernel that the tests then query. Module hooks append to a shared
 * static list so that the order of calls can be checked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FireEngine;
using UnityEngine;
using Xunit;

public class KernelTests
{
    /// <summary>
    /// The list is static and shared across tests, and the hook-order test clears it before use.
    /// </summary>
    static readonly List<string> s_Calls = new List<string>();

    class ModuleA : ILogicModule
    {
        protected override void OnInit() { s_Calls.Add("A.Init"); }
        protected override void OnUpdate() { s_Calls.Add("A.Update"); }
        protected override void OnClose() { s_Calls.Add("A.Close"); }
    }

    /// <summary>
    /// B's Init throws, so the test can check that a failed Init stops neither the other modules
    /// nor B's later hooks.
    /// </summary>
    class ModuleB : ILogicModule
    {
        protected override void OnInit() { throw new InvalidOperationException("B fails"); }
        protected override void OnLateUpdate() { s_Calls.Add("B.LateUpdate"); }
        protected override void OnClose() { s_Calls.Add("B.Close"); }
    }

    /// <summary>
    /// C fails in Update after a successful Init.
    /// </summary>
    class ModuleC : ILogicModule
    {
        protected override void OnInit() { s_Calls.Add("C.Init"); }
        protected override void OnUpdate() { throw new InvalidOperationException("C fails"); }
        protected override void OnClose() { s_Calls.Add("C.Close"); }
    }

    /// <summary>
    /// Each call pairs a new world with a new LocalSystem over the static kernel.
    /// </summary>
    static GameWorld StartWorld(params ILogicModule[] modules)
    {
        var world = new GameWorld();
        world.Start(modules, new LocalSystem(GameWorld.gameKernel));
        return world;
    }

    [Fact]
    public void World_runs_each_hook_on_the_modules_that_have_it_and_survives_a_failing_one()
    {
        s_Calls.Clear();
        GameWorld world = null;
        var errors = TestHost.Errors(() =>
        {
            world = StartWorld(new ModuleA(), new ModuleB(), new ModuleC());
            world.Update();
            world.LateUpdate();
            world.Close();
        });
        // B.Init and C.Update are missing because they threw. B still receives LateUpdate and
        // Close, and hooks a module does not override leave no entry.
        Assert.Equal(new[] { "A.Init", "C.Init", "A.Update", "B.LateUpdate", "A.Close", "B.Close", "C.Close" }, s_Calls);
        // The errors are logged in hook order, B's first and then C's.
        Assert.Equal(2, errors.Count);
        Assert.Contains("B fails", errors[0]);
        Assert.Contains("C fails", errors[1]);
    }

    [Fact]
    public void Kernel_finds_modules_by_type_name_and_all()
    {
        var a = new ModuleA();
        var c = new ModuleC();
        StartWorld(a, c);
        var kernel = GameWorld.gameKernel;
        Assert.Same(a, kernel.GetModule<ModuleA>());
        Assert.Same(c, kernel.GetModule(typeof(ModuleC)));
        // The string lookup matches a module's ToString.
        Assert.Same(a, kernel.GetModule(a.ToString()));
        Assert.Null(kernel.GetModule<ModuleB>());
        // Modules are listed in the order they were started.
        Assert.Equal(new ILogicModule[] { a, c }, kernel.GetAllModule());
    }

    [Fact]
    public void Dynamic_commands_run_by_priority_and_stop_after_removal()
    {
        StartWorld();
        var kernel = GameWorld.gameKernel;
        var seen = new List<string>();
        IVarList got = null;
        LogicEventCallBack late = args => seen.Add("late");
        LogicEventCallBack early = args => { seen.Add("early"); got = args; };
        LogicEventCallBack failing = args => throw new InvalidOperationException("handler fails");
        // A lower priority value runs first, so the order is early at -1, failing at 1 and late at
        // 5.
        kernel.AddDynamicCommand(Com.CommandID.OnPanelOpen, late, 5);
        kernel.AddDynamicCommand(Com.CommandID.OnPanelOpen, failing, 1);
        kernel.AddDynamicCommand(Com.CommandID.OnPanelOpen, early, -1);

        // The failing handler's exception is logged once and does not stop the late handler.
        var errors = TestHost.Errors(() => kernel.CommandDynamic(Com.CommandID.OnPanelOpen));
        Assert.Equal(new[] { "early", "late" }, seen);
        // A dispatch without arguments passes the shared VarList.empty.
        Assert.Same(VarList.empty, got);
        Assert.Single(errors);

        seen.Clear();
        kernel.RemoveDynamicCommand(Com.CommandID.OnPanelOpen, late);
        kernel.RemoveDynamicCommand(Com.CommandID.OnPanelOpen, failing);
        kernel.CommandDynamic(Com.CommandID.OnPanelOpen);
        Assert.Equal(new[] { "early" }, seen);
    }

    [Fact]
    public void Handler_added_during_a_dispatch_waits_for_the_next_one()
    {
        StartWorld();
        var kernel = GameWorld.gameKernel;
        var seen = new List<string>();
        LogicEventCallBack c = args => seen.Add("C");
        bool added = false;
        // Handler A, at priority 0, adds C at -1 during the first dispatch. C waits for the next
        // dispatch, where its lower value puts it first.
        kernel.AddDynamicCommand(7, args =>
        {
            seen.Add("A");
            if (!added) { added = true; kernel.AddDynamicCommand(7, c, -1); }
        }, 0);
        kernel.AddDynamicCommand(7, args => seen.Add("B"), 5);

        kernel.CommandDynamic(7);
        Assert.Equal(new[] { "A", "B" }, seen);
        seen.Clear();
        kernel.CommandDynamic(7);
        Assert.Equal(new[] { "C", "A", "B" }, seen);
    }

    [Fact]
    public void Handler_added_and_removed_during_one_dispatch_is_gone()
    {
        StartWorld();
        var kernel = GameWorld.gameKernel;
        var seen = new List<string>();
        LogicEventCallBack temp = args => seen.Add("temp");
        bool added = false;
        kernel.AddDynamicCommand(7, args =>
        {
            seen.Add("first");
            // A handler added and removed within one dispatch never runs in later dispatches.
            if (!added) { added = true; kernel.AddDynamicCommand(7, temp, 5); kernel.RemoveDynamicCommand(7, temp); }
        }, 0);

        kernel.CommandDynamic(7);
        seen.Clear();
        kernel.CommandDynamic(7);
        Assert.Equal(new[] { "first" }, seen);
    }

    [Fact]
    public void World_reset_runs_the_modules_reset()
    {
        TestHost.Launch();
        var logs = new List<string>();
        // Log messages are captured so the start and end of the reset work node can be seen. The
        // callback is removed in the finally block.
        Application.LogCallback cb = (msg, stack, type) => logs.Add(msg);
        Application.logMessageReceived += cb;
        List<string> errors;
        try { errors = TestHost.Errors(() => { Com.GameLauncher.gameWorld.Reset(); TestHost.Frames(3); }); }
        finally { Application.logMessageReceived -= cb; }
        Assert.Empty(errors);
        Assert.Contains(logs, l => l.StartsWith("[WorkNode::Start]OnResetNode"));
        Assert.Contains(logs, l => l.StartsWith("[WorkNode::OnEnd]OnResetNode"));
        // After reset, the login panel is no longer open.
        Assert.False(Com.UIModule.S.IsOpened(Com.UIID.LoginPanel));
    }

    /// <summary>
    /// Records the frame number on each of its three steps.
    /// </summary>
    static IEnumerator Count(List<int> ticks)
    {
        for (int i = 0; i < 3; i++)
        {
            ticks.Add(Time.frameCount);
            yield return null;
        }
    }

    [Fact]
    public void Global_coroutine_runs_on_the_world_root_as_frames_run()
    {
        StartWorld();
        var kernel = GameWorld.gameKernel;
        var ticks = new List<int>();
        var routine = Count(ticks);
        // The first step runs as soon as the coroutine starts, so there is one tick before any
        // frame runs.
        kernel.StartCoroutineGlobal(routine);
        Assert.Single(ticks);
        Player.Frame();
        Assert.Equal(2, ticks.Count);
        // Stopping before the third step means later frames add nothing.
        kernel.StopCoroutineGlobal(routine);
        TestHost.Frames(3);
        Assert.Equal(2, ticks.Count);
    }

    [Fact]
    public void Temporary_arg_list_carries_values_and_is_released_at_frame_end()
    {
        var world = StartWorld();
        var kernel = GameWorld.gameKernel;
        var got = new List<string>();
        kernel.AddDynamicCommand(8, args => got.Add(args.GetInt32(0) + "," + args.GetBool(1) + "," + args.GetString(2)));
        // The list is built by chaining <, and it is marked for automatic release.
        var list = VarList.AllocAutoVarList() < 42 < true < "x";
        kernel.CommandDynamic(8, list);
        Assert.Equal(new[] { "42,True,x" }, got);
        // LateUpdate releases auto lists, which leaves the count at 0.
        world.LateUpdate();
        Assert.Equal(0, list.count);
    }
}
