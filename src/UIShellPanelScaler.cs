/*
 * Scales a background root evenly on all axes to fit the panel's size, in the editor as well as in
 * play. The scale is height/1080, unless width exceeds 2340, in which case it is width/2340. For
 * example, 2560×1080 gives about 1.094, while 1920×1080 gives 1. The scale is recomputed only when
 * the rect's size changes.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIShellPanelScaler : MonoBehaviour
{
    [SerializeField]
    private Transform m_BgRoot;

    private RectTransform m_RectTransform;
    private float m_LastWidth = 0f;
    private float m_LastHeight = 0f;

    void Start()
    {
        m_RectTransform = transform as RectTransform;

        UpdateScale();
    }

    void Update()
    {
        UpdateScale();
    }

    private void UpdateScale()
    {
        Rect rect = m_RectTransform.rect;

        if (rect.width == m_LastWidth && rect.height == m_LastHeight)
        {
            return;
        }

        float width = rect.width;
        float height = rect.height;
        float scale = height / 1080f;
        if(width > 2340f)
        {
            scale = width / 2340f;
        }

        m_BgRoot.localScale = new Vector3(scale,scale,scale);

        m_LastWidth = width;
        m_LastHeight = height;
    }


}
