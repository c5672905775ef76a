/*
 * Exercises the UI module through test panel and page types whose overrides record open arguments,
 * close counts and view events, so each test can check what the module called. The static Panels
 * class registers a prefab JSON asset and a data-table row for each test id the first time one of
 * its members is used. Because Panels.Start is such a use, the rows exist before TestHost.Launch
 * runs. Each test opens panels by id, advances frames with Player.Frame or TestHost.Frames where a
 * change only applies later, and asserts on stacking, visibility, pages and screen adaptation.
 */
using System.Collections.Generic;
using Com;
using FireEngine;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The fields are plain C# state, so they can still be read after the panel's GameObject has been
/// destroyed, as the close test does with closeCount.
/// </summary>
public class TestPanel : AbstractPanel
{
    public object[] openArgs;
    public int closeCount;
    public List<int> viewEvents = new List<int>();
    public override void OnOpen(object[] args) { openArgs = args; }
    public override void OnClose() { closeCount++; }
    public override void OnViewEvent(int e, object[] args) { viewEvents.Add(e); }
}

public class SortedPanel : TestPanel
{
    public int order;
    /// <summary>
    /// Because sortIndex reads a public field, a test can change a panel's sort index at run time
    /// and then ask the module to re-sort it.
    /// </summary>
    public override int sortIndex { get { return order; } }
}

/// <summary>
/// An empty subclass gives StandardPanel a concrete type that can be registered for the Standard
/// id.
/// </summary>
public class TestStandardPanel : StandardPanel { }

public class TestPage : AbstractPage
{
    public int opens;
    public List<int> viewEvents = new List<int>();
    public override void OnOpen(object[] args) { opens++; }
    public override void OnViewEvent(int e, object[] args) { viewEvents.Add(e); }
}

static class Panels
{
    /// <summary>
    /// NestedInner is derived from UIID.InnerPageBegin rather than from the panel ids, since it
    /// names an inner page and not a panel.
    /// </summary>
    public const UIID Single = (UIID)2100, Multi = (UIID)2101, Cached = (UIID)2102, Standard = (UIID)2103,
        Sorted = (UIID)2104, Page = (UIID)2105, Fade = (UIID)2106, Shrink = (UIID)2107, FadeShrink = (UIID)2108,
        Nested = (UIID)2109, Masked = (UIID)2110, NestedInner = UIID.InnerPageBegin + 1000;

    /// <summary>
    /// Builds a prefab with a rect root that holds a Canvas, a GraphicRaycaster and the named panel
    /// component; for example, Panel("TestPanel") gives that component "fields": {} and the root
    /// "children": [].
    /// </summary>
    static string Panel(string type, string fields = "{}", string children = "[]")
    {
        return "{\"rect\": true, \"components\": [{\"type\": \"UnityEngine.Canvas\"}, {\"type\": \"UnityEngine.UI.GraphicRaycaster\"}," +
               " {\"type\": \"" + type + "\", \"fields\": " + fields + "}], \"children\": " + children + "}";
    }

    /// <summary>
    /// The asset key carries a PanelUI/ prefix that the table path does not. By default a row is a
    /// singleton that keeps no closed instances in a cache.
    /// </summary>
    static void Add(UIID id, string name, System.Type type, string json, bool singleton = true, int cacheCount = 0)
    {
        TestHost.Asset("PanelUI/Tests/" + name, json);
        UIDataTable.AddPanelData(id, type, "Tests/" + name, singleton, cacheCount);
    }

    static Panels()
    {
        Add(Single, "Single", typeof(TestPanel), Panel("TestPanel"));
        // Registered with singleton false, so each open makes a new instance with its own running
        // id.
        Add(Multi, "Multi", typeof(TestPanel), Panel("TestPanel"), false);
        // With a cache count of 1, one closed instance is kept inactive for reuse instead of being
        // destroyed.
        Add(Cached, "Cached", typeof(TestPanel), Panel("TestPanel"), true, 1);
        Add(Standard, "Standard", typeof(TestStandardPanel), Panel("TestStandardPanel"));
        Add(Sorted, "Sorted", typeof(SortedPanel), Panel("SortedPanel"));
        // The page prefab has only the TestPage component and no Canvas or raycaster.
        Add(Page, "Page", typeof(TestPage), "{\"rect\": true, \"components\": [{\"type\": \"TestPage\"}]}");
        Add(Fade, "Fade", typeof(TestPanel), Panel("TestPanel", "{\"m_PanelCloseTween\": \"FadeOut\", \"m_CloseTweenDuration\": 0.5}"));
        Add(Shrink, "Shrink", typeof(TestPanel), Panel("TestPanel", "{\"m_PanelCloseTween\": \"Shrink\", \"m_CloseTweenDuration\": 0.5}"));
        Add(FadeShrink, "FadeShrink", typeof(TestPanel), Panel("TestPanel", "{\"m_PanelCloseTween\": \"FadeAndShrink\", \"m_CloseTweenDuration\": 0.5}"));
        Add(Nested, "Nested", typeof(TestPanel), Panel("TestPanel", "{}",
            "[{\"name\": \"Inner\", \"rect\": true, \"components\": [{\"type\": \"TestPage\"}]}]"));
        Add(Masked, "Masked", typeof(TestPanel), Panel("TestPanel", "{\"m_HideMask\": \"Hide\"}"));
        // The path "Nested:Inner" joins the Nested prefab name and its child's name, which ties
        // the child object built above to this inner-page row.
        UIDataTable.Add(new InnerPageData(NestedInner, typeof(TestPage), "Nested:Inner"));
    }

    /// <summary>A started world, with the test rows registered and only the login panel open.</summary>
    public static UIModule Start()
    {
        TestHost.Launch();
        return UIModule.S;
    }

    /// <summary>
    /// The cast throws if the panel registered for the id is not a T.
    /// </summary>
    public static T Open<T>(UIID id) where T : AbstractPanel
    {
        UIModule.S.OpenPanel(id);
        return (T)UIModule.S.FindPanel(id);
    }
}

public class UITests
{
    [Fact]
    public void Open_loads_the_prefab_calls_back_sends_the_command_and_reuses_a_singleton()
    {
        var ui = Panels.Start();
        var opened = new List<int>();
        GameWorld.gameKernel.AddDynamicCommand(CommandID.OnPanelOpen, args => opened.Add(args.GetInt32(0)));
        AbstractPanel got = null;
        // The callback receives the new panel, and the trailing arguments reach OnOpen as a single
        // array.
        int id = ui.OpenPanel(Panels.Single, p => got = p, "a", 7);
        var panel = (TestPanel)ui.FindPanel(Panels.Single);
        Assert.NotEqual(0, id);
        Assert.Same(panel, got);
        Assert.Equal(new object[] { "a", 7 }, panel.openArgs);
        Assert.Equal(new[] { (int)Panels.Single }, opened);
        Assert.Same(ui.uiRoot.panelRoot, panel.transform.parent);
        // Opening a singleton again, even as a top panel, returns the running id of the panel
        // already open.
        Assert.Equal(id, ui.OpenPanel(Panels.Single));
        Assert.Equal(id, ui.OpenTopPanel(Panels.Single));

        int m1 = ui.OpenBottomPanel(Panels.Multi);
        int m2 = ui.OpenPanelCustom(Panels.Multi, 0, PanelSortLayer.Auto, null);
        Assert.NotEqual(m1, m2);
    }

    [Fact]
    public void A_wrong_id_logs_an_error_and_opens_nothing()
    {
        var ui = Panels.Start();
        int id = 1;
        // id starts at 1, so the assertion of 0 shows that the call really returned 0, and exactly
        // one error must be logged while it runs.
        var errors = TestHost.Errors(() => id = ui.OpenPanel((UIID)2999));
        Assert.Equal(0, id);
        Assert.Single(errors);
    }

    [Fact]
    public void Close_destroys_or_caches_and_dependents_close_with_their_master()
    {
        var ui = Panels.Start();
        var single = Panels.Open<TestPanel>(Panels.Single);
        ui.ClosePanel(Panels.Single);
        // Unity destroys objects at the end of a frame, so one frame has to pass before the panel
        // counts as gone.
        Player.Frame();
        Assert.False(ui.IsOpened(Panels.Single));
        // Unity's overloaded == reports a destroyed object as null, yet the C# object can still be
        // read on the next line.
        Assert.True(single == null);
        Assert.Equal(1, single.closeCount);

        var cached = Panels.Open<TestPanel>(Panels.Cached);
        ui.ClosePanelByPanelID(cached.panelID);
        Player.Frame();
        // The cached instance is only deactivated on close, and opening again reuses it and
        // reactivates it.
        Assert.False(cached.gameObject.activeSelf);
        Assert.Same(cached, Panels.Open<TestPanel>(Panels.Cached));
        Assert.True(cached.gameObject.activeSelf);
        ui.ClosePanel(Panels.Cached);
        // Only after it is closed and the cache is cleared is the cached instance actually
        // destroyed.
        ui.DestoryAllCachePanel();
        Player.Frame();
        Assert.True(cached == null);

        int master = ui.OpenPanel(Panels.Single);
        int dependent = ui.OpenDependPanel(master, Panels.Multi, null);
        // A dependent panel closes in the same call as its master, with no frame in between.
        ui.FindPanelByPanelID(master).CloseSelfPanel();
        Assert.Null(ui.FindPanelByPanelID(dependent));

        ui.OpenPanel(Panels.Multi);
        ui.OpenPanel(Panels.Multi);
        ui.CloseAllPanel(Panels.Multi);
        Assert.False(ui.IsOpened(Panels.Multi));

        var standard = Panels.Open<TestStandardPanel>(Panels.Standard);
        standard.OnClickReturnButton();
        Assert.False(ui.IsOpened(Panels.Standard));

        ui.OpenPanel(Panels.Single);
        ui.DestroyAllPanel();
        var list = new List<UIID>();
        ui.GetPanelList(list);
        Assert.Empty(list);
    }

    [Theory]
    [InlineData(Panels.Fade, true, false)]
    [InlineData(Panels.Shrink, false, true)]
    [InlineData(Panels.FadeShrink, true, true)]
    public void Close_animation_runs_over_frames_then_closes(UIID id, bool fades, bool shrinks)
    {
        var ui = Panels.Start();
        var panel = Panels.Open<TestPanel>(id);
        panel.CloseSelf();
        TestHost.Frames(8);
        Assert.True(ui.IsOpened(id));
        var group = panel.GetComponent<CanvasGroup>();
        float alpha = group.alpha, scale = panel.transform.localScale.x;
        Assert.Equal(fades, alpha > 0.2f && alpha < 0.8f);
        Assert.Equal(shrinks, scale > 0.2f && scale < 0.8f);
        TestHost.Frames(12);
        Assert.False(ui.IsOpened(id));
        Assert.Equal(1f, group.alpha);
        Assert.Equal(1f, panel.transform.localScale.x);
    }

    [Fact]
    public void Panels_stack_by_layer_and_sort_index()
    {
        var ui = Panels.Start();
        ui.DestroyAllPanel();
        // DestroyAllPanel first removes the login panel, so sibling indexes start at 0. Bottom
        // panels sit below normal panels, which keep their open order, and the top panel sits
        // above all of them.
        int top = ui.OpenTopPanel(Panels.Single);
        int a = ui.OpenPanel(Panels.Multi);
        int bottom = ui.OpenBottomPanel(Panels.Multi);
        int b = ui.OpenPanel(Panels.Multi);
        Assert.Equal(new[] { 0, 1, 2, 3 }, new[] { ui.GetSiblingIndex(bottom), ui.GetSiblingIndex(a), ui.GetSiblingIndex(b), ui.GetSiblingIndex(top) });
        // The test expects a sorting order of 10 for a bottom panel and a sort index of 40 for the
        // top-layer Single.
        Assert.Equal(10, ui.FindPanelByPanelID(bottom).GetComponent<Canvas>().sortingOrder);
        Assert.Equal(40, ui.FindPanelSortIndex(Panels.Single));

        var sorted = Panels.Open<SortedPanel>(Panels.Sorted);
        // With order 0, Sorted lands among the normal panels at index 3, still below the top
        // panel.
        Assert.Equal(3, ui.GetSiblingIndex(sorted.panelID));
        sorted.order = -5;
        // After the sort index changes to -5, ReactivePanel and one frame move the panel below
        // even the bottom panel, in the module's list and in the transform order alike.
        ui.ReactivePanel(sorted.panelID);
        Player.Frame();
        Assert.Equal(0, ui.GetSiblingIndex(sorted.panelID));
        Assert.Equal(0, sorted.transform.GetSiblingIndex());
        Assert.Equal(10, sorted.GetComponent<Canvas>().sortingOrder);

        // SetSiblingIndex reports success at once, but the new index is only visible after a
        // frame.
        Assert.True(ui.SetSiblingIndex(b, 1));
        Player.Frame();
        Assert.Equal(1, ui.GetSiblingIndex(b));
        // Re-layered to Bottom, it goes above the other Bottom panels.
        ui.RefreshSortLayer(Panels.Single, PanelSortLayer.Bottom);
        Player.Frame();
        Assert.Equal(3, ui.GetSiblingIndex(top));
    }

    [Fact]
    public void Visibility_flags_masks_and_the_top_camera()
    {
        var ui = Panels.Start();
        var lower = Panels.Open<TestPanel>(Panels.Single);
        // The test expects layer 5 while the panel is shown and layer 10 while it is hidden;
        // SetAllPanelVisible(true) undoes the hide.
        Assert.Equal(5, lower.gameObject.layer);
        ui.SetPanelVisible(Panels.Single, false);
        Assert.Equal(10, lower.gameObject.layer);
        Assert.False(ui.IsPanelActive(Panels.Single));
        ui.SetAllPanelVisible(true);
        Assert.Equal(5, lower.gameObject.layer);

        // While the always-visible flag is set, SetPanelVisible(false) leaves the layer unchanged.
        ui.SetPanelAlwaysVisible(Panels.Single, true);
        ui.SetPanelVisible(Panels.Single, false);
        Assert.Equal(5, lower.gameObject.layer);
        ui.SetPanelAlwaysVisible(Panels.Single, false);
        ui.SetPanelVisible(Panels.Single, true);

        // Masked has a Hide mask, so opening it moves the panel below onto the hidden layer while
        // the masked panel itself stays shown.
        var upper = Panels.Open<TestPanel>(Panels.Masked);
        Assert.Equal(10, lower.gameObject.layer);
        Assert.Equal(5, upper.gameObject.layer);

        // Changed at run time, the mask applies at the next late update.
        upper.hideMask = PanelHideMask.UnInteractive;
        Player.Frame();
        Assert.Equal(5, lower.gameObject.layer);
        Assert.False(lower.GetComponent<GraphicRaycaster>().enabled);
        Assert.True(upper.GetComponent<GraphicRaycaster>().enabled);

        // Moving Single under the top camera root turns its raycaster back on even though it is
        // still below the UnInteractive panel; passing null afterwards clears the list.
        ui.SetPanelsInTopCamera(new[] { Panels.Single });
        Player.Frame();
        Assert.Same(ui.uiRoot.topUIPanelRoot, lower.transform.parent);
        Assert.True(lower.GetComponent<GraphicRaycaster>().enabled);
        ui.SetPanelsInTopCamera(null);

        // Hiding a panel that has not been created yet only records the flag.
        var notCreated = new UIPanelActive(GameWorld.gameKernel, Panels.Single) { isVisible = false };
        Assert.False(notCreated.isVisible);
    }

    [Fact]
    public void Interact_flag_turns_one_panels_raycasters_off_and_on()
    {
        var ui = Panels.Start();
        var bag = Panels.Open<TestPanel>(Panels.Single);
        var other = Panels.Open<TestPanel>(Panels.Multi);
        // Only the named panel loses interaction, and the change shows on its raycaster only after
        // a frame.
        ui.SetPanelInteract(Panels.Single, false);
        Player.Frame();
        Assert.False(ui.IsPanelInteract(Panels.Single));
        Assert.False(bag.GetComponent<GraphicRaycaster>().enabled);
        Assert.True(ui.IsPanelInteract(Panels.Multi));
        Assert.True(other.GetComponent<GraphicRaycaster>().enabled);
        ui.SetPanelInteract(Panels.Single, true);
        Player.Frame();
        Assert.True(bag.GetComponent<GraphicRaycaster>().enabled);
    }

    [Fact]
    public void Pages_attach_detach_receive_events_and_tick_timers()
    {
        var ui = Panels.Start();
        var panel = Panels.Open<TestPanel>(Panels.Nested);
        // The inner page built from the prefab child opens with its panel: it gets the id from the
        // inner-page row and sees exactly one OnOpen.
        var inner = panel.FindPage<TestPage>();
        Assert.Equal(Panels.NestedInner, inner.pageUIID);
        Assert.Equal(1, inner.opens);

        AbstractPage attached = null;
        // The page is attached at once, so the callback has already run when the id comes back.
        int pageID = panel.AttachSynPage(Panels.Page, panel.transform, p => attached = p, true);
        Assert.NotEqual(0, pageID);
        Assert.NotNull(attached);
        Assert.True(panel.IsPageOpened(Panels.Page));
        Assert.True(ui.IsPageOpen(Panels.Nested, Panels.Page));

        // The event reaches both the panel and the attached page.
        panel.SendViewEvent(42);
        Assert.Equal(new[] { 42 }, panel.viewEvents);
        Assert.Equal(new[] { 42 }, ((TestPage)attached).viewEvents);

        int ticks = 0;
        attached.AddTimer("tick", dt => ticks++, 0f);
        TestHost.Frames(3);
        // A zero interval ticks once per frame; the bound of 2 out of 3 frames allows for the
        // first frame not ticking.
        Assert.True(ticks >= 2);

        // Detaching deactivates the page but keeps it, so FindPage still returns it with isOpened
        // false. Attaching again reuses it under the same id and calls OnOpen a second time.
        panel.DettachPage(Panels.Page);
        Assert.False(panel.IsPageOpened(Panels.Page));
        Assert.False(attached.gameObject.activeSelf);
        bool isOpened;
        Assert.Same(attached, panel.FindPage(Panels.Page, out isOpened));
        Assert.False(isOpened);
        Assert.Equal(pageID, panel.AttachPage(Panels.Page, panel.transform));
        Assert.Equal(2, ((TestPage)attached).opens);
    }

    [Fact]
    public void Queries_find_running_panels()
    {
        var ui = Panels.Start();
        int single = ui.OpenPanel(Panels.Single);
        int dependent = ui.OpenDependPanel(single, Panels.Multi, null);
        ui.OpenPanel(Panels.Standard);
        Assert.True(ui.IsOpened(Panels.Single));
        Assert.True(ui.IsPanelActive(Panels.Single));
        Assert.Same(ui.FindPanel(Panels.Single), ui.FindPanel<TestPanel>());
        Assert.Same(ui.FindPanel(Panels.Standard), ui.FindTopStandardPanel());
        Assert.Equal(single, ui.FindMasterPanel(dependent));
        Assert.Equal(0, ui.FindMasterPanel(12345));
        var list = new List<UIID>();
        ui.GetPanelList(list);
        Assert.Equal(new[] { Panels.Standard, Panels.Multi, Panels.Single, UIID.LoginPanel }, list);
    }

    [Fact]
    public void Screen_adaptation_follows_the_screen_and_the_offset()
    {
        Panels.Start();
        var root = UIRoot.S;
        // The properties are read straight after Screen changes, with no frame in between: the
        // test expects scale 1 with no match at 1334×750, and height matching with a uiSize.y of
        // 750 at 2340×1080.
        Screen.width = 1334; Screen.height = 750;
        Assert.Equal(1f, root.uiScale);
        Assert.False(root.isMatchWidth || root.isMatchHeight);
        Screen.width = 2340; Screen.height = 1080;
        Assert.True(root.isMatchHeight);
        Assert.Equal(750f, root.uiSize.y);
        Screen.width = 1920;

        // With an offset of 40, the adapter insets Root by 40 on the left, and Edge, which carries
        // UIBreakSafeArea, is pushed back by -40.
        var go = (GameObject)Object.Instantiate(Resources.Load(TestHost.Asset("Tests/Adapter",
            "{\"rect\": true, \"components\": [{\"type\": \"UIScreenAdapter\", \"fields\": {\"m_PanelRoots\": [{\"ref\": \"Root\"}], \"m_OffsetX\": 40}}," +
            " {\"type\": \"UIShellPanelScaler\", \"fields\": {\"m_BgRoot\": {\"ref\": \"Bg\"}}}]," +
            " \"children\": [{\"name\": \"Root\", \"rect\": true, \"children\": [{\"name\": \"Edge\", \"rect\": true, \"components\": [{\"type\": \"UIBreakSafeArea\"}]}]}, {\"name\": \"Bg\"}]}")));
        var panelRoot = (RectTransform)go.transform.Find("Root");
        var edge = (RectTransform)go.transform.Find("Root/Edge");
        Assert.Equal(new Vector2(40, 0), panelRoot.offsetMin);
        Assert.Equal(new Vector2(-40, 0), edge.offsetMin);
        // A second adapter with the same offset, as after a scene load, insets its own roots too.
        var again = (GameObject)Object.Instantiate(Resources.Load("Tests/Adapter"));
        Assert.Equal(new Vector2(40, 0), ((RectTransform)again.transform.Find("Root")).offsetMin);
        Object.Destroy(again);
        // The test expects the orientation change to apply after a frame and to put Edge's inset
        // at offsetMax.
        Screen.orientation = ScreenOrientation.LandscapeRight;
        Player.Frame();
        Assert.Equal(new Vector2(40, 0), edge.offsetMax);

        ((RectTransform)go.transform).sizeDelta = new Vector2(2600, 1080);
        Player.Frame();
        Assert.Equal(2600f / 2340f, go.transform.Find("Bg").localScale.x, 3);
        // Screen state is static, so the orientation is put back and the object destroyed before
        // the next test runs.
        Screen.orientation = ScreenOrientation.LandscapeLeft;
        Object.Destroy(go);
    }

    [Fact]
    public void Notch_share_sets_the_live_adapters_offset()
    {
        Panels.Start();
        var go = (GameObject)Object.Instantiate(Resources.Load(TestHost.Asset("Tests/NotchAdapter",
            "{\"rect\": true, \"components\": [{\"type\": \"UIScreenAdapter\", \"fields\": {\"m_PanelRoots\": [{\"ref\": \"A\"}, {\"ref\": \"B\"}], \"m_OffsetX\": 40}}]," +
            " \"children\": [{\"name\": \"A\", \"rect\": true}, {\"name\": \"B\", \"rect\": true}]}")));
        // The test expects the notch value of 0.5 to set both roots and the static offsetX to 100
        // within two frames.
        UIScreenAdapter.RefreshNotch(0.5f);
        TestHost.Frames(2);
        Assert.Equal(100f, ((RectTransform)go.transform.Find("A")).offsetMin.x);
        Assert.Equal(100f, ((RectTransform)go.transform.Find("B")).offsetMin.x);
        Assert.Equal(100, UIScreenAdapter.offsetX);
        Object.Destroy(go);
    }

    [Fact]
    public void Behaviours_drop_their_commands_and_timers_and_find_sprites_in_pages()
    {
        var ui = Panels.Start();
        var owner = new GameObject("Owner").AddComponent<SoulMonoBehaviour>();
        int heard = 0;
        owner.AddDynamicCommand(CommandID.OnPanelUpdate, args => heard++);
        owner.AddTimer("t", dt => { }, 1f);
        GameWorld.gameKernel.CommandDynamic(CommandID.OnPanelUpdate);
        Assert.Equal(1, heard);
        // After the owner is destroyed and a frame passes, the command no longer reaches its
        // handler and the timer is gone.
        Object.Destroy(owner.gameObject);
        Player.Frame();
        GameWorld.gameKernel.CommandDynamic(CommandID.OnPanelUpdate);
        Assert.Equal(1, heard);
        Assert.False(owner.FindTimer("t"));

        var panel = Panels.Open<TestPanel>(Panels.Single);
        var sprite = new Sprite { name = "star" };
        var data = ScriptableObject.CreateInstance<SpritesData>();
        data.sprites.Add(new SpritesData.SpriteInfo { name = "star", sprite = sprite });
        // Reflection sets the private m_SpritesData field declared on AbstractPage, giving the
        // panel the star sprite without loading any asset.
        typeof(AbstractPage).GetField("m_SpritesData", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .SetValue(panel, new[] { data });
        var icon = new GameObject("Icon");
        icon.transform.SetParent(panel.transform);
        var image = icon.AddComponent<Image>();
        var element = icon.AddComponent<SoulMonoBehaviour>();
        // The element on a child of the panel finds the sprite by name through the panel's sprite
        // data and returns true; an unknown name returns false.
        Assert.True(element.SetSprite(image, "star"));
        Assert.Same(sprite, image.sprite);
        Assert.False(element.SetSprite(image, "moon"));
    }
}
