/*
 * Lets a UI element reach back past the side insets that UIScreenAdapter gives panel roots, per
 * side and per screen orientation. Refresh runs on Awake and whenever the adapter reapplies its
 * panels. It then hands OnRectSizeChanged to Com.ERunner.Run.
 */
using UnityEngine;

public class UIBreakSafeArea : MonoBehaviour
{
    [SerializeField]
    private UnityEngine.ScreenOrientation m_ApplyLeftOrientation;
    [SerializeField]
    private UnityEngine.ScreenOrientation m_ApplyRightOrientation;
    [SerializeField]
    private bool m_ApplyLeft = true;
    [SerializeField]
    private bool m_ApplyRight = true;
    public Com.Run OnRectSizeChanged { get; set; }
    /// <summary>
    /// Each enabled side whose orientation matches the adapter's, or is Unknown, is pushed out by
    /// offsetX; every other side resets to zero. Example: offsetX 60 gives offsetMin (-60, 0) and
    /// offsetMax (60, 0), the mirror of the adapter's panel inset.
    /// </summary>
    public void Refresh()
    {
        RectTransform rect = transform as RectTransform;
        if (rect == null)
            return;

        if (m_ApplyRight)
        {
            if (m_ApplyRightOrientation == UIScreenAdapter.orientation || m_ApplyRightOrientation == UnityEngine.ScreenOrientation.Unknown)
            {
                rect.offsetMax = new UnityEngine.Vector2(UIScreenAdapter.offsetX, 0f);
            }
            else
            {
                rect.offsetMax = UnityEngine.Vector2.zero;
            }
        }

        else
        {
            rect.offsetMax = UnityEngine.Vector2.zero;
        }

        if (m_ApplyLeft)
        {
            if (m_ApplyLeftOrientation == UIScreenAdapter.orientation || m_ApplyLeftOrientation == UnityEngine.ScreenOrientation.Unknown)
            {
                rect.offsetMin = new UnityEngine.Vector2(-UIScreenAdapter.offsetX, 0f);
            }
            else
            {
                rect.offsetMin = UnityEngine.Vector2.zero;
            }
        }

        else
        {
            rect.offsetMin = UnityEngine.Vector2.zero;
        }

        if(OnRectSizeChanged != null)
        {
            Com.ERunner.Run(OnRectSizeChanged);
        }
    }

    void Awake()
    {
        Refresh();
    }
}
