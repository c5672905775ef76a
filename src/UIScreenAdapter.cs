using UnityEngine;

public class UIScreenAdapter : MonoBehaviour
{
    [SerializeField]
    private RectTransform[] m_PanelRoots;

    [SerializeField, Range(0, 200)]
    private int m_OffsetX;

    /// <summary>
    /// Static so UIBreakSafeArea can read the applied offset and orientation without a reference to
    /// this component.
    /// </summary>
    static int m_CurrentOffsetX;
    static ScreenOrientation m_CurrentOrientation;
    static UIScreenAdapter m_Instance;
    public static int offsetX { get { return m_CurrentOffsetX; } }
    public static ScreenOrientation orientation { get { return m_CurrentOrientation; } }
    int m_ScreenWidth;
    int m_ScreenHeight;

    /// <summary>
    /// Sets the live adapter's offset to percent (0 to 1) of the range's top, 200; its Update
    /// applies it.
    /// </summary>
    public static void RefreshNotch(float percent)
    {
        if (m_Instance != null)
        {
            m_Instance.m_OffsetX = (int)(percent * 200);
        }
    }

    void Awake()
    {
        m_Instance = this;

        // A new adapter's roots are not inset yet, whatever an earlier adapter applied.
        UpdateScreen(true);
    }

    private void Update()
    {
        UpdateScreen();
    }

    void UpdateScreen(bool force = false)
    {
        // Runs every frame, but the panels are touched only when forced or when the inspector
        // offset or the screen orientation changed since the last apply.
        if (!force && m_CurrentOffsetX == m_OffsetX && m_CurrentOrientation == Screen.orientation)
        {
            return;
        }

        m_CurrentOrientation = Screen.orientation;
        m_CurrentOffsetX = m_OffsetX;

        for (int i = 0; i < m_PanelRoots.Length; ++i)
        {
            var panel = m_PanelRoots[i];
            if (panel == null)
                continue;
            // Insets both sides by the offset. For example, 40 gives offsetMin.x 40 and
            // offsetMax.x -40. Inactive children are refreshed too.
            panel.offsetMax = new Vector2(-m_CurrentOffsetX, 0);
            panel.offsetMin = new Vector2(m_CurrentOffsetX, 0);

            UIBreakSafeArea[] children = panel.GetComponentsInChildren<UIBreakSafeArea>(true);
            for (int j = 0; j < children.Length; ++j)
            {
                children[j].Refresh();
            }
        }
    }
}
