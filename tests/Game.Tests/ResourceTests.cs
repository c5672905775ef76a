/*
 * Tests the resource loading layer through a test host. ResLoader collects full names and hands
 * them to the shared ResLoadMgr, Player runs frames until the loader reports finished, and
 * ResourceMgr.GetResource shows what actually arrived. Each test starts with TestHost.Launch and
 * places its assets under Resources or as streaming-asset bundles before loading. The tests cover
 * bundle dependencies, redirection, network images, the release paths, pausing and ordering, the
 * dependency database with staged global loading, path mapping, logging and owned-asset unloading.
 * Mgr.isPause is shared by every test, so most tests that set it clear it again in a finally
 * block.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Com;
using FireEngine;
using UnityEngine;
using Xunit;

public class ResourceTests
{
    /// <summary>
    /// Asset text with this type comes back from the host as a Material, as the first test asserts,
    /// so it serves as the content of every plain test asset.
    /// </summary>
    const string Mat = "{\"type\": \"UnityEngine.Material\"}";
    /// <summary>
    /// Res returns null for a name that is not loaded or has been released, which the release tests
    /// compare against.
    /// </summary>
    static ResLoadMgr Mgr => TLogicModule<ResLoadMgr>.S;
    static Object Res(string name) => TSingleton<ResourceMgr>.S.GetResource(name);

    /// <summary>
    /// The JSON puts fullName at index 0 and depend at index 1 of the full-name list, records that
    /// index 0 depends on index 1, and maps the prefab path to index 0. After loading,
    /// GetAssetDepends(fullName) gives [depend] and GetPrefabFullName(prefab) gives fullName.
    /// </summary>
    static string DependDB(string fullName, string depend, string prefab)
    {
        return "{\"type\": \"AssetDependDB\", \"fields\": {\"m_FullNameList\": [\"" + fullName + "\", \"" + depend + "\"]," +
               " \"m_DependInfoList\": [{\"fullNameIndex\": 0, \"dependIndexes\": [1]}]," +
               " \"m_PrefabInfoList\": [{\"prefabAssetPath\": \"" + prefab + "\", \"fullNameIndex\": 0}]}}";
    }

    /// <summary>
    /// Only starts the load; asynchronous names still need frames run before isFinish turns true.
    /// </summary>
    static ResLoader Load(params string[] names)
    {
        var loader = new ResLoader();
        foreach (var n in names) loader.AddRes(n);
        loader.StartLoad();
        return loader;
    }

    [Fact]
    public void Loader_runs_each_callback_then_the_completion_and_reports_progress()
    {
        TestHost.Launch();
        TestHost.Asset("Tests/BatchA", Mat);
        TestHost.Asset("Tests/BatchB", Mat);
        var order = new List<string>();
        var loader = new ResLoader();
        loader.AddRes("Resources/Tests/BatchA", n => order.Add(n));
        // BatchC has no asset, but it is removed before StartLoad, so only two names count and
        // nothing tries to load it.
        loader.AddResList(new List<string> { "Resources/Tests/BatchB", "Resources/Tests/BatchC" });
        loader.Remove("Resources/Tests/BatchC");
        Assert.Equal(2, loader.resCount);
        loader.StartLoad(() => order.Add("done"));
        // Progress is still 0 straight after StartLoad because neither asset finishes inside the
        // call.
        Assert.Equal(0f, loader.progress);
        Assert.True(Player.RunUntil(() => loader.isFinish, 10));
        // The per-name callback on BatchA runs before the completion callback; BatchB was added
        // without a callback, so it adds nothing to the order.
        Assert.Equal(new[] { "Resources/Tests/BatchA", "done" }, order);
        Assert.Equal(1f, loader.progress);
        Assert.IsType<Material>(Res("Resources/Tests/BatchA"));

        // With tryLoadSync set, the clone's names, already loaded by the original, finish inside
        // StartLoad, so no frames are needed.
        var clone = loader.Clone();
        clone.tryLoadSync = true;
        clone.StartLoad();
        Assert.True(clone.isFinish);
        // ReplaceResList swaps the whole name list, so the count drops from 2 to 1.
        loader.ReplaceResList(new List<string> { "Resources/Tests/BatchB" });
        Assert.Equal(1, loader.resCount);
        loader.ReleaseAll();
        clone.ReleaseAll();
        Assert.Equal(0, loader.resCount);
    }

    [Fact]
    public void Removing_or_replacing_names_recounts_the_loader_and_completes_it_once()
    {
        TestHost.Launch();
        TestHost.Asset("Tests/CountA", Mat);
        TestHost.Asset("Tests/CountB", Mat);
        // Loading CountA and CountB first means that the second loader's only name still pending
        // is CountC.
        var first = Load("Resources/Tests/CountA", "Resources/Tests/CountB");
        Assert.True(Player.RunUntil(() => first.isFinish, 10));
        var loader = new ResLoader();
        int done = 0;
        // Pausing holds CountC in the queue, so the loader stays unfinished until the Remove
        // below.
        Mgr.isPause = true;
        try
        {
            loader.AddResList(new List<string> { "Resources/Tests/CountA", "Resources/Tests/CountB", "Resources/Tests/CountC" });
            loader.StartLoad(() => { done++; loader.Remove("Resources/Tests/CountA"); });
            Assert.False(loader.isFinish);
            // The only pending name goes; the completion, which itself removes a name, runs once.
            loader.Remove("Resources/Tests/CountC");
        }
        finally { Mgr.isPause = false; }
        Assert.Equal(1, done);
        Assert.True(loader.isFinish);
        Assert.Equal(1f, loader.progress);

        // Replacing the list with a name that is already loaded leaves the progress at 1 with no
        // new loading.
        first.ReplaceResList(new List<string> { "Resources/Tests/CountA" });
        Assert.Equal(1f, first.progress);
    }

    [Fact]
    public void Bundle_assets_load_after_their_dependencies_by_star_path_or_fragment()
    {
        // Each database line is tab-separated: a bundle, then the bundle it depends on, so main
        // needs common.
        TestHost.Streaming(AssetBundleDBMgr.DB_FILE_NAME, Encoding.UTF8.GetBytes(
            "dep/main.assetbundle\tdep/common.assetbundle\n"));
        // The bundle bytes start at offset 0; the redirect test uses 100 so that the bundle sits
        // inside a larger file.
        TestHost.Streaming("dep/common.assetbundle", TestHost.BundleBytes(0, ("assets/dep/font.asset", Mat)));
        TestHost.Streaming("dep/main.assetbundle", TestHost.BundleBytes(0,
            ("assets/dep/superhero.prefab", "{\"name\": \"superhero\"}"), ("assets/dep/hero.prefab", "{\"name\": \"hero\"}")));
        TestHost.Launch();
        // Adds a runtime dependency: hero.prefab in main needs the star form of common, which the
        // callback below checks.
        TLogicModule<AssetDBMgr>.S.AddDepend("dep/main.assetbundle assets/dep/hero.prefab", "dep/common.assetbundle *");

        bool depsFirst = false;
        var loader = new ResLoader();
        // The whole-bundle callback records whether common, listed in the database, had already
        // finished before main.
        loader.AddRes("dep/main.assetbundle", n => depsFirst = Mgr.IsResLoadFinished("dep/common.assetbundle"));
        // The prefab callback can only keep depsFirst true if the AddDepend dependency was also
        // loaded first.
        loader.AddRes("dep/main.assetbundle assets/dep/hero.prefab",
            n => depsFirst &= Mgr.IsResLoadFinished("dep/common.assetbundle *"));
        loader.AddRes("dep/main.assetbundle hero");
        loader.StartLoad();
        // Bundles load over frames, so StartLoad cannot finish them at once.
        Assert.False(loader.isFinish);
        Assert.True(Player.RunUntil(() => loader.isFinish, 20));
        Assert.True(depsFirst);
        Assert.Equal("hero", Res("dep/main.assetbundle assets/dep/hero.prefab").name);
        Assert.Equal("superhero", Res("dep/main.assetbundle hero").name);
        Assert.IsType<Material>(Res("dep/common.assetbundle *"));

        // A dependency with no asset part and no resource of its own is left out.
        TLogicModule<AssetDBMgr>.S.AddDepend("dep/main.assetbundle assets/dep/superhero.prefab", "dep/unlisted.assetbundle");
        // A synchronous load still finishes even though its dependency has neither an asset part
        // nor a resource to load.
        var sync = new ResLoader { tryLoadSync = true };
        sync.AddRes("dep/main.assetbundle assets/dep/superhero.prefab");
        sync.StartLoad();
        Assert.True(sync.isFinish);
        Assert.Equal("superhero", Res("dep/main.assetbundle assets/dep/superhero.prefab").name);
    }

    [Fact]
    public void A_redirected_bundle_loads_from_its_container_and_a_substitute_from_its_file()
    {
        // The bundle sits after 100 leading bytes, matching the offset given in the database line.
        var inner = TestHost.BundleBytes(100, ("assets/pack/inner.asset", Mat));
        TestHost.Streaming("pack/container.bin", inner);
        TestHost.Streaming("pack/real.assetbundle", TestHost.BundleBytes(0, ("assets/pack/real.asset", Mat)));
        TestHost.Streaming(AssetBundleDBMgr.DB_FILE_NAME, Encoding.UTF8.GetBytes(
            "pack/inner.assetbundle\t\tpack/container.bin\t100\t" + (inner.Length - 100) + "\n"));
        TestHost.Launch();
        Assert.Equal(inner.Length - 100, TLogicModule<AssetBundleDBMgr>.S.GetAssetBundleSize("pack/inner.assetbundle"));

        Mgr.SetRedirectedAssetBundle("pack/alias.assetbundle", "pack/real.assetbundle");
        var loader = Load("pack/inner.assetbundle *", "pack/alias.assetbundle *");
        Assert.True(Player.RunUntil(() => loader.isFinish, 20));
        Assert.Equal("inner", Res("pack/inner.assetbundle *").name);
        Assert.Equal("real", Res("pack/alias.assetbundle *").name);
    }

    [Fact]
    public void A_missing_bundle_finishes_with_an_error_and_no_object()
    {
        TestHost.Launch();
        ResLoader loader = null;
        // Errors collects what is logged during the action; the missing bundle must still let the
        // loader finish, not leave it waiting.
        var errors = TestHost.Errors(() =>
        {
            loader = Load("nowhere/missing.assetbundle *");
            Player.RunUntil(() => loader.isFinish, 20);
        });
        Assert.True(loader.isFinish);
        Assert.NotEmpty(errors);
        Assert.Null(Res("nowhere/missing.assetbundle *"));
    }

    [Fact]
    public void Net_images_load_over_http_and_a_bundle_url_gives_its_first_asset()
    {
        TestHost.Launch();
        using (var server = new TestServer())
        {
            server.files["pic.png"] = new byte[] { 1, 2, 3 };
            server.files["icon.assetbundle"] = TestHost.BundleBytes(0, ("assets/net/icon.asset", Mat));
            // Net resources go on while loading is paused, unless they are told to stop too.
            Mgr.isPause = true;
            var loader = Load("NetImage:" + server.url + "pic.png", "NetImage:" + server.url + "icon.assetbundle");
            try { Assert.True(TestHost.Wait(() => loader.isFinish)); }
            finally { Mgr.isPause = false; }
            var tex = Assert.IsType<Texture2D>(Res("NetImage:" + server.url + "pic.png"));
            // The PNG bytes are kept unchanged as the texture's raw data.
            Assert.Equal(new byte[] { 1, 2, 3 }, tex.rawData);
            // A URL ending in .assetbundle is loaded as a bundle, and its resource is the first
            // asset, named icon.
            Assert.Equal("icon", Res("NetImage:" + server.url + "icon.assetbundle").name);
        }
    }

    [Fact]
    public void Unused_resources_are_released_on_request_low_memory_and_timers()
    {
        TestHost.Launch();
        for (int i = 0; i < 4; i++) TestHost.Asset("Tests/Rel" + i, Mat);
        var loader = Load("Resources/Tests/Rel0", "Resources/Tests/Rel1");
        Player.RunUntil(() => loader.isFinish, 10);
        Player.Frame();
        // Dropping Rel0 from use and then releasing unused entries unloads only Rel0; Rel1 is
        // still held by the loader.
        Mgr.ReleaseResList(new List<string> { "Resources/Tests/Rel0" }, null);
        Mgr.ReleaseAllUnused();
        Assert.True(Res("Resources/Tests/Rel0") == null);
        Assert.False(Res("Resources/Tests/Rel1") == null);

        // Going to background releases through the low-memory path, which then holds off for 10
        // seconds.
        loader.ReleaseAll();
        // A pause and resume sends the release through the low-memory path, freeing Rel1 now that
        // the loader has let go.
        Player.Pause(true);
        Player.Pause(false);
        Assert.True(Res("Resources/Tests/Rel1") == null);
        var second = Load("Resources/Tests/Rel2");
        Player.RunUntil(() => second.isFinish, 10);
        Player.Frame();
        second.ReleaseAll();
        // This warning falls inside the ten-second hold-off set at the resume above, so Rel2 stays
        // loaded.
        Application.RaiseLowMemory();
        Assert.False(Res("Resources/Tests/Rel2") == null);

        // The release timers free it as frames run.
        TestHost.Frames(70);
        Assert.True(Res("Resources/Tests/Rel2") == null);
    }

    [Fact]
    public void Low_memory_right_after_start_releases_then_holds_off()
    {
        TestHost.Launch();
        TestHost.Asset("Tests/Low", Mat);
        // A manager of its own, just started: the shared one has seen low memory in other tests.
        var mgr = new ResLoadMgr();
        mgr.SetKernel(GameWorld.gameKernel);
        mgr.Init();
        var names = new List<string> { "Resources/Tests/Low" };
        for (int i = 0; i < 2; i++)
        {
            mgr.LoadRes(names[0], null, null);
            // TryLoadSync completes the queued load at once, so no frames are needed before the
            // check.
            mgr.TryLoadSync(names[0]);
            Assert.True(mgr.IsResLoadFinished(names[0]));
            mgr.ReleaseResList(names, null);
            Application.RaiseLowMemory();
            // Released the first time; a second warning within ten seconds is skipped.
            Assert.Equal(i == 1, mgr.IsResLoadFinished(names[0]));
        }
    }

    [Fact]
    public void Load_control_holds_counts_orders_and_drops_what_lost_its_users()
    {
        TestHost.Launch();
        TestHost.Asset("Tests/Held", Mat);
        // While paused, nothing loads: the held asset and the three bundles wait, giving at least
        // four waiting and none loading.
        Mgr.isPause = true;
        var held = Load("Resources/Tests/Held");
        var order = new List<string>();
        var ordered = new ResLoader();
        foreach (var name in new[] { "scene/s.assetbundle", "particle/p.assetbundle", "character/c.assetbundle" })
            ordered.AddRes(name, n => order.Add(n));
        ordered.StartLoad();
        TestHost.Frames(3);
        Assert.False(held.isFinish);
        Assert.Equal(0, Mgr.loadingCount);
        Assert.True(Mgr.waittingCount >= 4);

        held.ReleaseAll();
        Mgr.isPause = false;
        // The three bundles do not exist, so their errors are collected and ignored; only the
        // finishing order matters.
        TestHost.Errors(() => Player.RunUntil(() => ordered.isFinish, 20));
        Player.Frame();
        Assert.False(Mgr.IsResLoadFinished("Resources/Tests/Held"));
        // The names finish as character, particle, scene, the reverse of the order in which they
        // were added.
        Assert.Equal(new[] { "character/c.assetbundle", "particle/p.assetbundle", "scene/s.assetbundle" }, order);
        Assert.Equal(0, Mgr.waittingCount);
        Assert.Equal(0, Mgr.abLoadingCount);
    }

    [Fact]
    public void ReleaseAll_refuses_while_something_is_loading()
    {
        TestHost.Launch();
        TestHost.Streaming("busy/b.assetbundle", TestHost.BundleBytes(0, ("assets/busy/b.asset", Mat)));
        var loader = Load("busy/b.assetbundle");
        // One frame puts the bundle into loading, so ReleaseAll meets an active load and logs
        // exactly one error.
        Player.Frame();
        Assert.True(Mgr.isLoading);
        var errors = TestHost.Errors(() => Mgr.ReleaseAll());
        Assert.Single(errors);
        // Letting the load finish keeps the shared manager from being left busy for later tests.
        Player.RunUntil(() => loader.isFinish, 10);
    }

    [Fact]
    public void Asset_dependency_database_and_staged_global_loading()
    {
        TestHost.Streaming("particle/particle_dependdb.assetbundle", TestHost.BundleBytes(0,
            ("assets/db/particle.asset", DependDB("fx/a.assetbundle a", "fx/b.assetbundle b", "assets/fx/a.prefab"))));
        TestHost.Streaming("character/character_gpuskin_dependdb.assetbundle", TestHost.BundleBytes(0,
            ("assets/db/skin.asset", DependDB("char/a.assetbundle a", "char/b.assetbundle b", "assets/char/a.prefab"))));
        TestHost.Streaming("scene/town-stream_dependdb.assetbundle", TestHost.BundleBytes(0,
            ("assets/db/town.asset", DependDB("town/a.assetbundle a", "town/b.assetbundle b", "assets/town/a.prefab"))));
        TestHost.Launch();
        var db = TLogicModule<AssetDBMgr>.S;
        var global = GameWorld.gameKernel.GetModule<GlobalResMgrModule>();
        string loading;
        global.Load(GlobalResLoadStage.BeforeLogin);
        Assert.True(Player.RunUntil(() => global.IsLoaded(GlobalResLoadStage.BeforeLogin, out loading), 10));
        Assert.Equal(new List<string> { "fx/b.assetbundle b" }, db.GetAssetDepends("fx/a.assetbundle a"));
        Assert.Equal("char/a.assetbundle a", db.GetPrefabFullName("assets/char/a.prefab"));

        // Scene databases are loaded and unloaded by scene name, one at a time or all together.
        db.LoadSceneDB("town");
        Assert.True(db.HasDepends("town/a.assetbundle a"));
        db.UnLoadSceneDB("town");
        Assert.False(db.HasDepends("town/a.assetbundle a"));
        db.LoadSceneDB("town");
        db.UnLoadSceneDBAll();
        Assert.False(db.HasDepends("town/a.assetbundle a"));

        // Adding to a name that already has dependencies from a database logs one error.
        var errors = TestHost.Errors(() => db.AddDepend("fx/a.assetbundle a", "x"));
        Assert.Single(errors);
        db.AddDepend("run/a", "run/b");
        // The string, list and array overloads append in call order, giving b, c, d.
        db.AddDepend("run/a", new List<string> { "run/c" });
        db.AddDepend("run/a", new[] { "run/d" });
        Assert.Equal(new List<string> { "run/b", "run/c", "run/d" }, db.GetAssetDepends("run/a"));
        TestHost.Errors(() => db.AddDepend("run/a", "run/a"));
        Assert.Empty(db.GetAssetDepends("run/a"));

        // Cleaning the stage removes the entries its databases brought in.
        global.Clean(GlobalResLoadStage.BeforeLogin);
        Assert.False(db.HasDepends("fx/a.assetbundle a"));
        global.Load(GlobalResLoadStage.BeforeLogin);
        Player.RunUntil(() => global.IsLoaded(GlobalResLoadStage.BeforeLogin, out loading), 10);
        db.ForceClean();
        // An unknown prefab path gives an empty string, not null.
        Assert.Equal(string.Empty, db.GetPrefabFullName("assets/char/a.prefab"));
    }

    [Fact]
    public void Paths_map_names_and_kinds()
    {
        ResPath.InitStatic();
        // A scene name becomes the star form of its bundle; the atlas name is lowercased for the
        // bundle and gets a fixed asset; the font name splits at the space into bundle suffix and
        // asset.
        Assert.Equal("scene/town.assetbundle *", ResPath.GetPath("town", ResType.Scene));
        Assert.Equal("ui/atlas/main.assetbundle Atlas.prefab", ResPath.GetPath("Main", ResType.UIAtlas));
        Assert.Equal("ui/font_cn.assetbundle bold", ResPath.GetPath("cn bold", ResType.Font));
        // Max is not a real kind, so it maps to an empty path.
        Assert.Equal(string.Empty, ResPath.GetPath("x", ResType.Max));
        Assert.Equal(ResType.CharacterAnim, ResPath.GetResType("character/run.anim"));
        // The _lightmap suffix gives LightMap even though the path starts with scene/.
        Assert.Equal(ResType.LightMap, ResPath.GetResType("scene/town_lightmap.assetbundle"));
        Assert.Equal(ResType.Particle, ResPath.GetResType("particle/fx.assetbundle"));
        // Names under Resources have no kind.
        Assert.Equal(ResType.Invalid, ResPath.GetResType("Resources/x"));
        Assert.Equal(FilePath.persistentDataPath + "Res/", FilePath.persistentDataPath4Res);
        Assert.Equal(TestHost.StreamingPath, FilePath.streamingAssetsPath);
    }

    [Fact]
    public void ResLogger_writes_when_enabled_and_keeps_the_last_run()
    {
        TestHost.Launch();
        var log = ResLogger.S;
        log.enable = true;
        log.Add("first run line");
        TestHost.Asset("Tests/Logged", Mat);
        var loader = Load("Resources/Tests/Logged");
        Player.RunUntil(() => loader.isFinish, 10);
        Assert.True(log.GetCost("Resources/Tests/Logged") >= 0);
        Assert.True(log.GetResCostMap().ContainsKey("Resources/Tests/Logged"));
        log.Close();
        log.enable = false;
        // Lines added while enabled appear in the log file once it is closed.
        Assert.Contains("first run line", File.ReadAllText(log.logPath));

        // Clearing the private static instance through reflection makes the next S build a new
        // logger, which keeps the previous run's log with a .last suffix.
        typeof(ResLogger).GetField("m_Instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        var next = ResLogger.S;
        Assert.Contains("first run line", File.ReadAllText(next.logPath + ".last"));
    }

    [Fact]
    public void Internal_res_unloader_unloads_its_assets_when_destroyed()
    {
        TestHost.Launch();
        var mat = (Material)Resources.Load(TestHost.Asset("Tests/Owned", Mat));
        var go = new GameObject("Unloader");
        var unloader = go.AddComponent<UIInternalResUnloader>();
        // The private list includes a null entry, which destroying the component must pass over.
        typeof(UIInternalResUnloader).GetField("m_ResObjs", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .SetValue(unloader, new Object[] { mat, null });
        Object.Destroy(go);
        // The frame lets Destroy run; mat == null then uses Unity's equality, which reports
        // destroyed objects as null.
        Player.Frame();
        Assert.True(mat == null);
    }
}
