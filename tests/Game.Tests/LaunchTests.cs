/*
 * Tests the GameLauncher lifecycle against a launched host: the login panel at start, play and
 * skip-frame flags, the Ctrl+Alt+P pause toggle, resource release in the background, and module
 * shutdown and quit. Resources are registered as text assets and loaded through ResLoader while
 * frames run.
 */
using System.IO;
using Com;
using FireEngine;
using UnityEngine;
using Xunit;

public class LaunchTests
{
    [Fact]
    public void Start_opens_the_login_panel_under_the_panel_root()
    {
        TestHost.Launch();
        Assert.True(UIModule.S.IsOpened(UIID.LoginPanel));
        var panel = UIModule.S.FindPanel(UIID.LoginPanel);
        Assert.IsType<LoginPanel>(panel);
        Assert.Same(UIRoot.S.panelRoot, panel.transform.parent);
    }

    [Fact]
    public void Update_drives_the_modules_and_LateUpdate_honours_skipFrameCount()
    {
        TestHost.Launch();
        // Registers asset text whose type field makes it load as a Material.
        TestHost.Asset("Tests/Plain", "{\"type\": \"UnityEngine.Material\"}");
        var loader = new ResLoader();
        loader.AddRes("Resources/Tests/Plain");
        loader.StartLoad();

        // With isPlaying false the update loop is held, so the load makes no progress over three
        // frames.
        GameLauncher.isPlaying = false;
        TestHost.Frames(3);
        Assert.False(loader.isFinish);
        GameLauncher.isPlaying = true;
        // RunUntil runs at most 10 frames before giving up.
        Assert.True(Player.RunUntil(() => loader.isFinish, 10));
        Assert.IsType<Material>(TSingleton<ResourceMgr>.S.GetResource("Resources/Tests/Plain"));

        var list = VarList.AllocAutoVarList() < 1;
        // A large skipFrameCount makes LateUpdate skip releasing auto lists, and setting it back
        // to 0 lets the next frame release them.
        GameLauncher.skipFrameCount = 1000000;
        Player.Frame();
        Assert.Equal(1, list.count);
        GameLauncher.skipFrameCount = 0;
        Player.Frame();
        Assert.Equal(0, list.count);
    }

    /// <summary>
    /// All three keys are held for one frame to trigger the toggle, then released so the next press
    /// counts as a new one.
    /// </summary>
    static void PressCtrlAltP()
    {
        Input.SetKey(KeyCode.LeftControl, true);
        Input.SetKey(KeyCode.LeftAlt, true);
        Input.SetKey(KeyCode.P, true);
        Player.Frame();
        Input.SetKey(KeyCode.P, false);
        Input.SetKey(KeyCode.LeftAlt, false);
        Input.SetKey(KeyCode.LeftControl, false);
    }

    [Fact]
    public void Ctrl_Alt_P_pauses_the_world_and_resumes_it()
    {
        TestHost.Launch();
        PressCtrlAltP();
        // Pausing stops play and sets timeScale to 0, and a second press restores both.
        Assert.True(GameLauncher.isPaused);
        Assert.False(GameLauncher.isPlaying);
        Assert.Equal(0f, Time.timeScale);
        PressCtrlAltP();
        Assert.False(GameLauncher.isPaused);
        Assert.True(GameLauncher.isPlaying);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void Going_to_background_releases_unused_resources()
    {
        TestHost.Launch();
        TestHost.Asset("Tests/Unused", "{\"type\": \"UnityEngine.Material\"}");
        var loader = new ResLoader();
        loader.AddRes("Resources/Tests/Unused");
        loader.StartLoad();
        Assert.True(Player.RunUntil(() => loader.isFinish, 10));
        // The next frame moves the finished load to the loaded list.
        Player.Frame();
        loader.ReleaseAll();
        // After ReleaseAll, the resource stays cached until something unloads it.
        Assert.NotNull(TSingleton<ResourceMgr>.S.GetResource("Resources/Tests/Unused"));

        int loaded = TLogicModule<ResLoadMgr>.S.loadedCount;
        // Pause(true) stands for the app going to the background.
        Player.Pause(true);
        // The asset is unloaded (Unity's null) and its entry leaves the loaded list.
        Assert.True(TSingleton<ResourceMgr>.S.GetResource("Resources/Tests/Unused") == null);
        Assert.Equal(loaded - 1, TLogicModule<ResLoadMgr>.S.loadedCount);
        Player.Pause(false);
    }

    [Fact]
    public void Destroying_the_launcher_closes_the_modules_and_quitting_is_flagged()
    {
        var launcher = TestHost.Launch();
        TLogicModule<UpdateLogModule>.S.PushLog("closing line");
        // Destroying the launcher closes the modules, and UpdateLogModule writes the pushed line
        // into UpdateLog.txt.
        Object.Destroy(launcher);
        Player.Frame();
        string log = File.ReadAllText(FilePath.persistentDataPath4Log + "UpdateLog.txt");
        Assert.Contains("closing line", log);

        TestHost.Launch();
        // Quit sets the static isQuiting flag, which the test clears so later tests do not see it.
        Player.Quit();
        Assert.True(ApplicationExtend.isQuiting);
        ApplicationExtend.isQuiting = false;
    }
}
