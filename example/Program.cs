// Plays Unity's part: points the stand-in's paths at the data folder, creates the boot object with
// Com.GameLauncher (Awake runs), steps frames until the launch sequence has ended, prints the open
// panels, then destroys the launcher (OnDestroy closes the world).
using System;
using System.Collections.Generic;
using System.IO;
using Com;
using UnityEngine;

static class Program
{
    static int Main(string[] args)
    {
        string dataDir = Path.GetFullPath(args.Length > 0 ? args[0] : "data");
        Application.dataPath = Path.Combine(dataDir, "Game", "Assets").Replace('\\', '/');
        Application.streamingAssetsPath = Path.Combine(dataDir, "BuildRes").Replace('\\', '/');
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-persistent").Replace('\\', '/');

        var boot = new GameObject("GameLauncher");
        boot.AddComponent<GameLauncher>();

        int frames = 0;
        while (!UIModule.S.IsOpened(UIID.LoginPanel) && frames < 300)
        {
            Player.Frame();
            frames++;
        }
        // The sequence ends its last node on the frame after the panel opens.
        Player.Frame();
        frames++;

        var panels = new List<UIID>();
        UIModule.S.GetPanelList(panels);
        Console.WriteLine("frames run: " + frames);
        foreach (var id in panels)
        {
            var panel = UIModule.S.FindPanel(id);
            Console.WriteLine("open panel: " + id + " (" + panel.name + " under " + panel.transform.parent.name + ")");
        }

        UnityEngine.Object.Destroy(boot);
        Player.Frame();
        Player.Quit();
        return panels.Contains(UIID.LoginPanel) ? 0 : 1;
    }
}
