// Plays the host's part for the tests, as the example does, on a temporary copy of data/.
using System;
using System.Collections.Generic;
using System.IO;
using Com;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

static class TestHost
{
    public static readonly string Root;

    /// <summary>Sets the host's paths when the test assembly loads, before any test reads FilePath,
    /// whatever the order of the test classes.</summary>
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Init() => System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TestHost).TypeHandle);

    static TestHost()
    {
        Root = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId).Replace('\\', '/');
        if (Directory.Exists(Root)) Directory.Delete(Root, true);
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!Directory.Exists(Path.Combine(dir.FullName, "data", "Game"))) dir = dir.Parent;
        Copy(Path.Combine(dir.FullName, "data"), Root);
        Application.dataPath = Root + "/Game/Assets";
        Application.streamingAssetsPath = Root + "/BuildRes";
        Application.persistentDataPath = Root + "/Persistent";
        Directory.CreateDirectory(Application.persistentDataPath);
    }

    static void Copy(string from, string to)
    {
        Directory.CreateDirectory(to);
        foreach (var f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
        foreach (var d in Directory.GetDirectories(from)) Copy(d, Path.Combine(to, Path.GetFileName(d)));
    }

    public static string DataPath => Application.dataPath;
    public static string StreamingPath => Root + "/BuildRes/";
    public static string PersistentResPath => FilePath.persistentDataPath4Res;

    static GameObject s_Launcher;

    /// <summary>A fresh launcher, as Unity starts one from the boot scene, run until the login panel is open.</summary>
    public static GameObject Launch()
    {
        Stop();
        ApplicationExtend.isQuiting = false;
        GameLauncher.isPlaying = true;
        GameLauncher.skipFrameCount = 0;
        s_Launcher = new GameObject("GameLauncher");
        s_Launcher.AddComponent<GameLauncher>();
        Player.RunUntil(() => UIModule.S.IsOpened(UIID.LoginPanel), 100);
        Player.Frame();
        return s_Launcher;
    }

    /// <summary>Writes a placeholder asset under Resources/ and returns its load path.</summary>
    public static string Asset(string path, string json)
    {
        var file = Path.Combine(DataPath, "Resources", path + ".json");
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, json);
        return path;
    }

    /// <summary>A stand-in asset bundle: a zip of placeholders named by lower-case asset path, after
    /// prefix bytes of other data.</summary>
    public static byte[] BundleBytes(int prefix, params (string path, string json)[] assets)
    {
        using (var ms = new MemoryStream())
        {
            using (var zip = new System.IO.Compression.ZipArchive(ms, System.IO.Compression.ZipArchiveMode.Create, true))
                foreach (var (path, json) in assets)
                    using (var w = new StreamWriter(zip.CreateEntry(path).Open())) w.Write(json);
            var bundle = ms.ToArray();
            var bytes = new byte[prefix + bundle.Length];
            bundle.CopyTo(bytes, prefix);
            return bytes;
        }
    }

    /// <summary>Writes a file into the streaming root.</summary>
    public static void Streaming(string relPath, byte[] data)
    {
        var file = Path.Combine(StreamingPath, relPath);
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllBytes(file, data);
    }

    /// <summary>Runs frames, with real time passing, until the condition holds (for work on other
    /// threads, such as downloads); false when it did not within the time.</summary>
    public static bool Wait(Func<bool> condition, double seconds = 10)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        double last = 0;
        while (!condition())
        {
            if (clock.Elapsed.TotalSeconds > seconds) return false;
            System.Threading.Thread.Sleep(2);
            // Game time keeps pace with real time here, as it would in the player.
            double now = clock.Elapsed.TotalSeconds;
            Player.Frame((float)(now - last));
            last = now;
        }
        return true;
    }

    /// <summary>Ends the running launcher's world, as leaving its scene would.</summary>
    public static void Stop()
    {
        // Panels of an earlier run close with it, as they would with its scene.
        try { UIModule.S.DestroyAllPanel(null); } catch (Exception) { }
        if (s_Launcher) { UnityEngine.Object.Destroy(s_Launcher); Player.Frame(); }
        // The old world's root goes with it, and the coroutines running on it.
        if (LocalSystem.S != null) { UnityEngine.Object.Destroy(((LocalGameObject)LocalSystem.S.root).gameObject); Player.Frame(); }
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Player.Frame();
    }

    /// <summary>Runs the action and returns the errors, exceptions and failed asserts that were logged.</summary>
    public static List<string> Errors(Action action)
    {
        var errors = new List<string>();
        Application.LogCallback cb = (msg, stack, type) =>
        {
            if (type != LogType.Log && type != LogType.Warning) errors.Add(msg);
        };
        Application.logMessageReceived += cb;
        try { action(); }
        finally { Application.logMessageReceived -= cb; }
        return errors;
    }
}
