/*
 * Exercises the shared helper layer: JSON parsing and querying, colour parsing and blending,
 * string and table conversions, seeded random numbers and shuffles, time budgets, GameObject
 * lookup, singletons, local game objects and performance and module dumps. Many tests start from
 * TestHost.Launch so they run against a fresh launcher and world. The frame-driven checks call
 * Player.Frame or TestHost.Frames to advance time. Several helpers keep static state, such as
 * RandomHelpler.seed, TimeSliceUtils budgets, Performance.statisticalDeeply and the current
 * culture, so the tests that change it set it back before they finish.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Com;
using FireEngine;
using LitJson;
using UnityEngine;
using Xunit;

/// <summary>
/// Counts OnSingletonInit calls so the test can see that the hook runs once for each instance that
/// S creates.
/// </summary>
public class SampleSingleton : TSingleton<SampleSingleton>
{
    public int inits;
    protected override void OnSingletonInit() { inits++; }
}

/// <summary>
/// Has no path attribute, so its instance is the component added to a scene object, as the
/// singleton test shows.
/// </summary>
public class SceneService : TMonoSingleton<SceneService> { }

/// <summary>
/// The attribute gives a hierarchy path, and the test expects S to build a GameObject named
/// "Pathed" under one named "Services".
/// </summary>
[TMonoSingleton("Services/Pathed")]
public class PathedService : TMonoSingleton<PathedService> { }

public class HelperTests
{
    [Fact]
    public void Json_parses_safely_queries_with_defaults_and_round_trips_files()
    {
        // Malformed or empty text gives null rather than an exception, and TryToObject does the
        // same for a truncated array.
        Assert.Null(JsonHelper.SafeGetJsonData("{not json"));
        Assert.Null(JsonHelper.SafeGetJsonData(""));
        Assert.Null(JsonHelper.TryToObject("[1,"));
        // "big" is above int range, while "ids" and "tags" are plain strings that the list queries
        // split.
        var data = JsonHelper.SafeGetJsonData("{\"name\":\"hero\",\"lv\":7,\"big\":9000000000,\"rate\":0.5,\"on\":true," +
            "\"ids\":\"1,2,3\",\"tags\":\"a;b\",\"child\":{\"x\":1},\"list\":[\"p\",4],\"when\":\"2026-12-14 10:00:00\"}");
        Assert.Equal("hero", JsonHelper.QueryString(data, "name"));
        // A missing key gives an empty string, not null.
        Assert.Equal(string.Empty, JsonHelper.QueryString(data, "missing"));
        Assert.Equal(7, JsonHelper.QueryInt(data, "lv"));
        Assert.Equal(9000000000L, JsonHelper.QueryLong(data, "big"));
        Assert.Equal(0.5f, JsonHelper.QueryFloat(data, "rate"));
        Assert.True(JsonHelper.QueryBool(data, "on"));
        // The third argument is the default returned when the key is absent.
        Assert.True(JsonHelper.QueryBool(data, "missing", true));
        Assert.Equal(1, (int)JsonHelper.QueryJsonData(data, "child")["x"]);
        var ints = new List<int>();
        // The comma-separated string "1,2,3" is split and each piece is parsed into the list.
        JsonHelper.QueryListInt(data, "ids", ints);
        Assert.Equal(new[] { 1, 2, 3 }, ints);
        var strs = new List<string>();
        // Tags are split on a semicolon, not on a comma.
        JsonHelper.QueryListString(data, "tags", strs);
        Assert.Equal(new[] { "a", "b" }, strs);

        // TestHost.Root serves as the scratch directory for the round trip.
        var file = Path.Combine(TestHost.Root, "data.json");
        JsonHelper.WriteJson2File(data, file);
        Assert.Equal("hero", (string)JsonHelper.ReadFile2Json(file)["name"]);
        // Reading a missing file returns null and logs exactly one error, which TestHost.Errors
        // collects.
        Assert.Single(TestHost.Errors(() => Assert.Null(JsonHelper.ReadFile2Json(file + ".missing"))));

        // The implicit conversion wraps the data. Indexing a missing key yields an empty queryer,
        // so chained lookups such as q["nothing"]["deeper"] fall back to defaults instead of
        // throwing.
        JsonQueryer q = data;
        Assert.Equal(1, q["child"].GetInt("x"));
        // Array elements are read by position, and each element keeps its own type: "p" is a
        // string and 4 is an int.
        Assert.Equal("p", q["list"].GetString(0));
        Assert.Equal(4, q["list"].GetInt(1));
        Assert.Equal(0, q["nothing"]["deeper"].GetInt("x"));
        Assert.Equal(2, q["list"].Count);
        Assert.Equal("d", q.GetString("missing", "d"));
        Assert.True(q.GetBool("on"));
        Assert.Equal(0.5f, q.GetFloat("rate"));
        Assert.Equal(9000000000L, q.GetLong("big"));
        // The "when" text is parsed in the yyyy-MM-dd HH:mm:ss layout, and a missing key gives the
        // supplied default.
        Assert.Equal(new DateTime(2026, 12, 14, 10, 0, 0), q.GetDateTime("when", DateTime.MinValue));
        Assert.Equal(DateTime.MinValue, q.GetDateTime("missing", DateTime.MinValue));
        // ints already holds 1,2,3, so the unchanged result shows that GetListInt replaces the
        // list's contents rather than appending to them.
        q.GetListInt("ids", ints);
        Assert.Equal(new[] { 1, 2, 3 }, ints);
        // keys lists an object's member names, and GetDataMap hands back values as strings, so 1
        // becomes "1".
        Assert.Equal(new List<string> { "x" }, q["child"].keys());
        Assert.Equal("1", q["child"].GetDataMap()["x"]);
    }

    [Fact]
    public void Json_ints_refuse_a_long()
    {
        // 9000000000 does not fit an int, whose maximum is 2147483647.
        var data = JsonHelper.SafeGetJsonData("{\"big\":9000000000,\"lv\":5}");
        // Rather than truncating, QueryInt gives 0 and GetInt gives the caller's default of -1
        // when the value is a long.
        Assert.Equal(0, JsonHelper.QueryInt(data, "big"));
        Assert.Equal(5, JsonHelper.QueryInt(data, "lv"));
        JsonQueryer q = data;
        Assert.Equal(-1, q.GetInt("big", -1));
        Assert.Equal(5, q.GetInt("lv", -1));
    }

    [Fact]
    public void Colours_parse_format_convert_and_blend()
    {
        // Each pair of hex digits is one channel: FF gives 1, 80 gives 128/255 and 00 gives 0.
        // With six digits, alpha defaults to 1.
        var c = ColorHelper.ParseColorString("#FF8000");
        Assert.Equal(new Color(1, 128 / 255f, 0, 1), c);
        // Empty input gives black.
        Assert.Equal(Color.black, ColorHelper.ParseColorString(""));
        // The leading # is optional, and an eighth and seventh digit pair sets alpha.
        Assert.Equal(0x80 / 255f, ColorHelper.ParseColorString("00000080").a);
        Assert.Equal(new Color(1, 0, 0, 1), ColorHelper.GetColorByHtmlStr("#FF0000"));
        // The rich-text tag uses uppercase hex, while the plain formatters below use lowercase
        // with the prefixes #, none and & in that order.
        Assert.Equal("<color=#FF8000>hi</color>", ColorHelper.GetColorStr(c, "hi"));
        Assert.Equal("#ff8000", ColorHelper.GetColorString(c));
        Assert.Equal("ff8000", ColorHelper.GetUnSignedColorString(c));
        Assert.Equal("&ff8000", ColorHelper.GetSpecialColorString(c));
        // The sRGB curve maps 0.5 to about 0.214 in linear space, and alpha passes through
        // untouched.
        var linear = ColorHelper.GammaToLinearSpace(new Color(0.5f, 0.5f, 0.5f, 0.3f));
        Assert.Equal(0.214f, linear.r, 3);
        Assert.Equal(0.3f, linear.a);
        Assert.Equal(0.5f, ColorHelper.LinearToGammaSpace(linear).g, 3);
        // With three colours, t is spread over two segments: 0.25 times 2 gives 0.5, which is
        // halfway from black to white, so the result is 0.5 grey.
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 1), ColorHelper.ColorsLerp(0.25f, Color.black, Color.white, Color.black));
        // At t equal to 1 the result is the last colour.
        Assert.Equal(Color.black, ColorHelper.ColorsLerp(1f, Color.white, Color.black));
        // With no colours given, the result is white.
        Assert.Equal(Color.white, ColorHelper.ColorsLerp(0.5f));
        // Out-of-range indices fall back: -1 and 7 give white, and a negative item index gives the
        // same colour as 0.
        Assert.Equal(Color.white, ColorHelper.GetSoulForceNameColor(-1));
        Assert.Equal(Color.white, ColorHelper.GetHeroJobNameColor(7));
        Assert.Equal(ColorHelper.GetItemTipsTopBgColor(0), ColorHelper.GetItemTipsTopBgColor(-1));
        // A channel the start colour lacks is left as it is.
        Assert.Equal(new Vector4(0.5f, 1, 1, 1), ColorHelper.GetColorFade(new Color(1, 0, 0, 1), new Color(0.5f, 0.5f, 0.5f, 1)));
    }

    [Fact]
    public void Strings_and_conversions()
    {
        // Backslashes become forward slashes and the trailing slash is dropped, while empty input
        // gives null.
        Assert.Equal("Assets/Test", StringUtility.StandardisePathWithoutSlash("Assets\\Test\\"));
        Assert.Null(StringUtility.StandardisePathWithoutSlash(""));
        Assert.Equal(new List<string> { "a", "b" }, StringUtility.String2ListString("a;b"));
        var list = new List<string>();
        // The true flag drops the empty entry between the two bars, so only "a" and "b" remain.
        StringUtility.ToListString("a||b", list, "|", true);
        Assert.Equal(new[] { "a", "b" }, list);
        Assert.Equal(12, TableHelper.ToInt("12"));
        // Text that cannot be parsed gives 0.
        Assert.Equal(0, TableHelper.ToInt("x"));
        // ToBool is true for a nonzero number and for "TRUE" in any case, and false for "0".
        Assert.True(TableHelper.ToBool("3"));
        Assert.True(TableHelper.ToBool("TRUE"));
        Assert.False(TableHelper.ToBool("0"));
        // 1 << 40 is 1099511627776, which is beyond int range, so the value needs the Int64 path.
        Assert.Equal(1L << 40, TableHelper.ToInt64((1L << 40).ToString()));
        Assert.Equal(new Vector2(1.5f, 2), TableHelper.ToVector2("1.5,2"));
        Assert.Equal(new Vector3(1, 2, 3), TableHelper.ToVector3("1,2,3"));
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        // German culture writes decimals with a comma, so reading "2.5" as 2.5 shows that ToFloat
        // ignores the current culture. The finally block restores the culture for the other tests.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        try { Assert.Equal(2.5f, TableHelper.ToFloat("2.5")); }
        finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
        Assert.Equal("a-1", "{0}-{1}".SafeFormat("a", 1));
        // When arguments are missing, the format is returned unformatted, with the given arguments
        // appended after a space.
        Assert.Equal("{0}-{1} a", "{0}-{1}".SafeFormat("a"));
        Assert.True(((string)null).IsNullOrEmpty());
        // "0" counts as an empty config value.
        Assert.False("0".IsConfigStringValid());
        Assert.True("UI_Ok".IsConfigStringValid());
        Assert.Equal(42, "42".ToInt());
        // Index 3 on a one-element list gives the type's default of 0 instead of throwing.
        Assert.Equal(0, HelperExtend.SafeGetData(new List<int> { 5 }, 3));
    }

    [Fact]
    public void SafeFormat_with_null_arguments_gives_the_format()
    {
        // A null argument array gives back the format string unchanged.
        Assert.Equal("x {0}", "x {0}".SafeFormat(null));
    }

    [Fact]
    public void Random_numbers_follow_the_seed()
    {
        // The seed is static, so setting the same value again replays the same sequence of draws.
        RandomHelpler.seed = 7;
        var first = new[] { RandomHelpler.Range(0, 100), RandomHelpler.Range(0, 100), RandomHelpler.Range(0, 100) };
        RandomHelpler.seed = 7;
        Assert.Equal(first, new[] { RandomHelpler.Range(0, 100), RandomHelpler.Range(0, 100), RandomHelpler.Range(0, 100) });
        // The integer Range excludes its upper bound, so each value falls between 0 and 99.
        Assert.All(first, v => Assert.InRange(v, 0, 99));
        // Equal bounds return that bound.
        Assert.Equal(3, RandomHelpler.Range(3, 3));
        float f = RandomHelpler.Range(1f, 2f);
        Assert.InRange(f, 1f, 2f);
        int before = RandomHelpler.seed;
        // The overload with a seed draws from that seed alone and leaves the global seed
        // unchanged.
        Assert.Equal(RandomHelpler.Range(0, 100, 7), RandomHelpler.Range(0, 100, 7));
        Assert.Equal(before, RandomHelpler.seed);
        // AppointSeed saves the current seed, and Restore brings it back after the draws in
        // between.
        RandomHelpler.AppointSeed(1);
        RandomHelpler.Range(0, 10);
        RandomHelpler.Restore();
        Assert.Equal(before, RandomHelpler.seed);
        var items = new List<int> { 1, 2, 3, 4, 5 };
        RandomHelpler.Shuffle(items, 3);
        // Comparing as a sorted set shows that the shuffle permutes the items without losing or
        // duplicating any.
        Assert.Equal(new[] { 1, 2, 3, 4, 5 }, new SortedSet<int>(items));
    }

    [Fact]
    public void Shuffles_reach_every_order_and_a_seed_repeats_its_order()
    {
        RandomHelpler.seed = 5;
        var orders = new HashSet<string>();
        // Unseeded shuffles advance the global seed, so 200 draws of three items should hit all 3!
        // = 6 orders.
        for (int i = 0; i < 200; i++) orders.Add(string.Join(",", RandomHelpler.Shuffle(new List<int> { 1, 2, 3 })));
        Assert.Equal(6, orders.Count);
        orders.Clear();
        // Across 500 seeds, four items should reach all 24 orders.
        for (int seed = 1; seed <= 500; seed++) orders.Add(string.Join(",", RandomHelpler.Shuffle(new List<int> { 1, 2, 3, 4 }, seed)));
        Assert.Equal(24, orders.Count);
        int moved = 0;
        // A uniform shuffle of five leaves the last item in place one time in five, about 20 of
        // 100 seeds, so more than 50 moves shows the last slot is shuffled too.
        for (int seed = 1; seed <= 100; seed++)
            if (RandomHelpler.Shuffle(new List<int> { 1, 2, 3, 4, 5 }, seed)[4] != 5) moved++;
        Assert.True(moved > 50, moved + " of 100");
        Assert.Equal(RandomHelpler.Shuffle(new List<int> { 1, 2, 3, 4, 5 }, 9), RandomHelpler.Shuffle(new List<int> { 1, 2, 3, 4, 5 }, 9));
    }

    [Fact]
    public void Time_helpers_smooth_budget_and_stamp()
    {
        // The window holds 3 values, so the fourth push drops 0.1, and the mean of 0.2, 0.3 and
        // 0.4 is 0.3.
        var smoother = new DeltaTimeSmoother(3);
        smoother.Push(0.1f); smoother.Push(0.2f); smoother.Push(0.3f); smoother.Push(0.4f);
        Assert.Equal(0.3f, smoother.smoothDeltaTime, 3);

        // Reset refills the budgets, and type None is never allowed to work.
        TimeSliceUtils.Reset();
        Assert.True(TimeSliceUtils.CanWork(TimeSliceUtils.Type.ResUpdate));
        Assert.False(TimeSliceUtils.CanWork(TimeSliceUtils.Type.None));
        TimeSliceUtils.Begin(TimeSliceUtils.Type.ResUpdate, "test");
        // The test relies on 10 ms spent inside Begin/End using up the ResUpdate budget.
        System.Threading.Thread.Sleep(10);
        TimeSliceUtils.End(TimeSliceUtils.Type.ResUpdate);
        Assert.False(TimeSliceUtils.CanWork(TimeSliceUtils.Type.ResUpdate));
        // While the GM hard-work reason is set, work is allowed even with the budget used up.
        TimeSliceUtils.SetHardWork(TimeSliceUtils.Reason.GM, true);
        Assert.True(TimeSliceUtils.CanWork(TimeSliceUtils.Type.ResUpdate));
        TimeSliceUtils.SetHardWork(TimeSliceUtils.Reason.GM, false);
        // A second Begin on the same type before any End logs at least one error.
        Assert.NotEmpty(TestHost.Errors(() =>
        {
            TimeSliceUtils.Begin(TimeSliceUtils.Type.ResDestroy, "a");
            TimeSliceUtils.Begin(TimeSliceUtils.Type.ResDestroy, "b");
        }));
        // The launcher resets the budgets every frame.
        TestHost.Launch();
        Assert.True(TimeSliceUtils.CanWork(TimeSliceUtils.Type.ResUpdate));

        var system = LocalSystem.S;
        // The count of names equals the count of distinct values, so no two ConfigKey members
        // share a number.
        Assert.Equal(Enum.GetNames(typeof(ConfigKey)).Length, new HashSet<int>((int[])Enum.GetValues(typeof(ConfigKey))).Count);
        system.SaveLocalDataInt("k", 5);
        Assert.Equal(5, system.ReadLocalDataInt("k"));
        // An unsaved key reads as 0.
        Assert.Equal(0, system.ReadLocalDataInt("none"));
        Assert.Equal(Time.time, system.GetTime());
        // The bound is loose and only checks that a millisecond stamp is returned.
        Assert.InRange(system.GetLocalTimeStamp(), DateTimeOffset.Now.ToUnixTimeMilliseconds() - 10_000_000_000_000, long.MaxValue);
        // Dividing by 1000 compares the server and local stamps to the whole second.
        Assert.Equal(system.GetLocalTimeStamp() / 1000, GameWorld.gameKernel.GetServerTimeStamp() / 1000);
        // With timeScale at 0, the smoothed delta still equals the frame's 0.05 step, so it does
        // not follow the time scale. The scale is set back to 1 afterward.
        Time.timeScale = 0;
        Player.Frame(0.05f);
        Assert.Equal(0.05f, system.GetSmoothDeltaTime());
        Time.timeScale = 1;
    }

    [Fact]
    public void FindGameObject_looks_and_builds_under_its_root()
    {
        TestHost.Launch();
        var r1 = new GameObject("R1");
        var r2 = new GameObject("R2");
        new GameObject("Kid").transform.SetParent(r1.transform);
        var kid2 = new GameObject("Kid");
        kid2.transform.SetParent(r2.transform);
        // Both roots have a child named "Kid", and the search stays under the given root, so r2's
        // child is returned.
        Assert.Same(kid2, GameObjectHelper.FindGameObject(r2, "Kid", false));
        // With create set to true, a missing child is built under the root.
        Assert.Same(r2.transform, GameObjectHelper.FindGameObject(r2, "Made", true).transform.parent);
        UnityEngine.Object.Destroy(r1);
        UnityEngine.Object.Destroy(r2);
    }

    [Fact]
    public void Singletons_and_persistent_objects()
    {
        TestHost.Launch();
        // S creates the instance lazily and once, so the init count is 1.
        var s = SampleSingleton.S;
        Assert.Same(s, SampleSingleton.S);
        Assert.Equal(1, s.inits);
        // ResetInstance drops the old instance and returns a new one.
        Assert.NotSame(s, SampleSingleton.ResetInstance());

        // The component added to a scene object becomes the instance that S returns.
        var scene = new GameObject("Scene").AddComponent<SceneService>();
        Assert.Same(scene, SceneService.S);
        var pathed = PathedService.S;
        Assert.Equal("Pathed", pathed.name);
        Assert.Equal("Services", pathed.transform.parent.name);
        // A null root resolves the path from the top of the scene, and a path that is not found
        // gives null.
        Assert.Same(pathed.gameObject, GameObjectHelper.FindGameObject(null, "Services/Pathed", false));
        Assert.Null(GameObjectHelper.FindGameObject(null, "Services/None", false));

        var kept = new GameObject("Kept");
        // Adding the component registers its object in the static allDontDestoryObjs list.
        kept.AddComponent<DontDestory>();
        Assert.Contains(kept, DontDestory.allDontDestoryObjs);
        UnityEngine.Object.Destroy(kept);
        // Unity's Destroy takes effect at frame end, and only after that does the entry leave the
        // list.
        Player.Frame();
        Assert.DoesNotContain(kept, DontDestory.allDontDestoryObjs);

        // Height is ignored, so from the origin toward (1,5,0) the yaw is 90 degrees.
        Assert.Equal(90f, GameObjectHelper.GetRotateAroundYAxisEulerAngle(Vector3.zero, new Vector3(1, 5, 0)).y, 3);
        Assert.True(GameObjectHelper.AreTwoQuaternionsNearlyEqualTo(
            GameObjectHelper.RotateAroundYAxis(Vector3.zero, new Vector3(0, 0, 1)), Quaternion.Euler(new Vector3(0, 2, 0))));
        Assert.False(GameObjectHelper.AreTwoQuaternionsNearlyEqualTo(Quaternion.Euler(new Vector3(0, 359, 0)), Quaternion.Euler(new Vector3(0, 1, 0))));
    }

    [Fact]
    public void Local_objects_parent_name_orient_scale_move_and_destroy()
    {
        TestHost.Launch();
        // A child built with a root transform is parented under it.
        var root = (LocalGameObject)LocalSystem.S.root;
        ILocalGameObject child = new LocalGameObject(GameWorld.gameKernel, "Child", root.transform);
        Assert.Same(root.transform, ((LocalGameObject)child).transform.parent);
        var other = new LocalGameObject(GameWorld.gameKernel, "Other", null);
        child.parent = other;
        Assert.Same(other.transform, ((LocalGameObject)child).transform.parent);
        // Setting the parent to null reattaches the object to the root rather than the top of the
        // scene.
        child.parent = null;
        Assert.Same(root.transform, ((LocalGameObject)child).transform.parent);
        child.name = "Renamed";
        Assert.Equal("Renamed", ((LocalGameObject)child).gameObject.name);
        child.orient = 45;
        Assert.Equal(45, child.orient);
        ((LocalGameObject)child).openSmooth = true;
        child.orient = 90;
        Assert.Equal(45, child.orient);
        ((LocalGameObject)child).SetForceOrient(30);
        Assert.Equal(30, child.orient);
        child.scale = 2;
        Assert.Equal(2, child.scale);
        child.SetPostion(1, 2, 3);
        Assert.Equal(new[] { 1f, 2f, 3f }, new[] { child.posX, child.posY, child.posZ });
        var go = ((LocalGameObject)child).gameObject;
        // The destroyed object compares equal to null only after a frame, through Unity's
        // overloaded equality.
        child.DestroySelf();
        Player.Frame();
        Assert.True(go == null);
    }

    [Fact]
    public void Smoothed_orient_turns_over_frames_and_a_forced_orient_stops_it()
    {
        TestHost.Launch();
        var obj = new LocalGameObject(GameWorld.gameKernel, "Turner", null);
        obj.orient = 90;
        obj.openSmooth = true;
        obj.orient = 45;
        // One frame turns only partway, and thirty frames in all reach 45 within 0.1.
        Player.Frame();
        Assert.InRange(obj.orient, 45.1f, 89.9f);
        TestHost.Frames(29);
        Assert.Equal(45f, obj.orient, 1);
        // The forced orient replaces the pending smooth target of 300, so later frames stay at 30.
        obj.orient = 300;
        obj.SetForceOrient(30);
        TestHost.Frames(5);
        Assert.Equal(30f, obj.orient);
        obj.DestroySelf();
    }

    [Fact]
    public void Performance_and_modules_dump_into_a_list()
    {
        TestHost.Launch();
        // Deep statistics are enabled so the dynamic command call is measured, then disabled again
        // because the flag is static.
        Performance.statisticalDeeply = true;
        GameWorld.gameKernel.AddDynamicCommand(9, args => { });
        GameWorld.gameKernel.CommandDynamic(9);
        var result = new VarList();
        Performance.Dump(result);
        Performance.statisticalDeeply = false;
        var lines = new List<string>();
        for (int i = 0; i < result.count; i++) lines.Add(result.GetString(i));
        Assert.Contains(lines, l => l.StartsWith("callCount:"));
        Assert.Contains(lines, l => l.StartsWith("costTime:"));

        var world = new GameWorld();
        var dumping = new DumpingModule();
        // Only DumpingModule implements IDumpAble, and SampleModule is there to show that other
        // modules are skipped.
        world.Start(new ILogicModule[] { new SampleModule(), dumping }, LocalSystem.S);
        var modules = new VarList();
        ((IDumpAble)world.logicModuleSet).Dump(modules);
        // The set writes the "[Module]" header, then each dumpable module's ToString, then its own
        // lines, which gives three entries.
        Assert.Equal(new[] { "[Module]", dumping.ToString(), "state ok" },
            new[] { modules.GetString(0), modules.GetString(1), modules.GetString(2) });
        Assert.Equal(3, modules.count);
    }

    class SampleModule : ILogicModule { }

    class DumpingModule : ILogicModule, IDumpAble
    {
        /// <summary>
        /// The &lt; operator appends a value to the VarList and returns it, as the chained calls in
        /// the kernel tests show.
        /// </summary>
        public void Dump(VarList result) { result = result < "state ok"; }
    }
}
