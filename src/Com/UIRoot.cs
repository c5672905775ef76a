/*
 * Holds the scene's UI cameras, canvases and panel roots, and exposes them through a static
 * instance set in Awake. It also compares the screen aspect with a 1334×750 reference to choose
 * which axis the UI matches. From that choice it derives the UI size.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Com
{
/// <summary>
/// UIRoot is the main component of your UI layout.
/// You should have only one such component in your scene.
/// </summary>

public class UIRoot : MonoBehaviour {

	[SerializeField] private Transform m_PanelRoot;
	[SerializeField] private Camera m_UICamera;
	[SerializeField] private Canvas m_RootCanvas;

	[SerializeField] private Transform m_TopUIRoot;
	[SerializeField] private Camera m_TopUICamera;
	[SerializeField] private Canvas m_TopUICanvas;
	[SerializeField] private Transform m_TopUIPanelRoot;



	/// <summary>
	/// Every Awake overwrites this, so if several roots exist, the one that woke last is returned.
	/// </summary>
	static UIRoot s_Root;

	public static UIRoot S { get { return s_Root; } }

	public Camera uiCamera { get { return m_UICamera; } }

	public Canvas rootCanvas { get { return m_RootCanvas; } }

	public Transform panelRoot { get { return m_PanelRoot; } }

	public Transform topUIRoot { get { return m_TopUIRoot; } }

	public Camera topUICamera { get { return m_TopUICamera; } }

	public Canvas topUICanvas { get { return m_TopUICanvas; } }

	public Transform topUIPanelRoot { get { return m_TopUIPanelRoot; } }


	public const int DEFAULT_UI_WIDTH = 1334;
	public const int DEFAULT_UI_HEIGHT = 750;
	public const float DEFAULT_UI_ASPECT = DEFAULT_UI_WIDTH/(float)DEFAULT_UI_HEIGHT;

	/// <summary>
	/// Twice the orthographic size is the camera's visible world height; dividing by 750 gives
	/// world units per UI pixel, e.g. size 3.75 gives 0.01.
	/// </summary>
	public float uiScale { get  { return m_UICamera.orthographicSize * 2.0f / DEFAULT_UI_HEIGHT;}}
	public bool isMatchWidth
	{
		get
		{
			float aspect = Screen.width / (float)Screen.height;
			// The reference aspect is about 1.7787; a 4:3 screen (1.333) is narrower and matches
			// width. The 0.0001 margin keeps an exact reference screen out of both cases.
			return aspect < (DEFAULT_UI_ASPECT - 0.0001f);
		}
	}

	public bool isMatchHeight
	{
		get
		{
			float aspect = Screen.width / (float)Screen.height;
			return aspect > (DEFAULT_UI_ASPECT + 0.0001f);
		}
	}

	/// <summary>
	/// 返回符合当前屏幕尺寸的UI尺寸
	/// </summary>
	/// <value>The ui size.</value>
	public Vector2 uiSize
	{
		get
		{
			float aspect = Screen.width / (float)Screen.height;
			if(isMatchHeight)
			{
				// A wider screen keeps 750 height, e.g. 2340×1080 (aspect about 2.1667) gives
				// about 1625×750.
				return new Vector2(DEFAULT_UI_HEIGHT * aspect, DEFAULT_UI_HEIGHT);
			}
			else if(isMatchWidth)
			{
				// A narrower screen keeps 1334 width, e.g. 4:3 gives 1334×1000.5.
				return new Vector2(DEFAULT_UI_WIDTH, DEFAULT_UI_WIDTH / aspect);
			}
			else
			{
				return new Vector2(DEFAULT_UI_WIDTH, DEFAULT_UI_HEIGHT);
			}
			
		}
	}

	
	
	//因为一定会执行, 此处不需要检测属性开启
	void Awake()
	{
		s_Root = this;
	}
}
}
