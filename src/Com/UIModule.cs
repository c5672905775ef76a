/*
 * Manages opening, closing, caching, ordering and visibility of UI panels. Running panels live in
 * a list ordered bottom to top by sort index, with a dictionary keyed by instance id. Closed
 * panels whose table entry has a positive cacheCount move to a cache list, where the next open of
 * the same UIID reuses them. Changes that affect order set a dirty flag, and CheckResortPanel, run
 * on open, close and every late update, then rewrites sibling indexes and canvas sorting orders
 * and recomputes visibility. Visibility combines per-UIID flag arrays with hide masks gathered
 * from panels higher in the list, and panels rendered by the top camera override both.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

namespace Com
{
    /// <summary>
    /// 主要做UI的打开关闭管理
    /// </summary>
    public class UIModule : FireEngine.TLogicModule<UIModule>
    {
        /// <summary>
        /// UI过滤
        /// </summary>
        /// <param name="uiID"></param>
        /// <returns>返回true将会过滤掉</returns>
        public delegate bool PanelCloseFilter(UIID uiID);

        /// <summary>
        /// Found or created by InitUIRoot during OnInit and OnReset; the camera comes from the
        /// root, and the event system is whichever is current at that moment.
        /// </summary>
        private UIRoot m_UIRoot;
        private Camera m_UICamera;
        private UnityEngine.EventSystems.EventSystem m_EventSystem;
     
        /// <summary>
        /// Set by anything that changes order, layer or canvases; CheckResortPanel does its work
        /// only while this is set and clears it, so visibility flag changes alone do not re-sort.
        /// </summary>
        private bool m_PanelSortingOrderDirty = false;

        //所有运行的界面
        List<UIPanelActive> m_RunningActives = new List<UIPanelActive>();
        /// <summary>
        /// Kept in step with m_RunningActives: every add or remove on the list also touches this
        /// map, and lookups by instance id and master checks go through it.
        /// </summary>
        Dictionary<int,UIPanelActive> m_RunningActivesMap = new Dictionary<int, UIPanelActive>();
        //所有被缓存的界面
        List<UIPanelActive> m_CachedActives = new List<UIPanelActive>();
        //关闭的窗口列表
        List<AbstractPage> m_ClosedPanels = new List<AbstractPage>();
        //界面可见性
        bool[] m_PanelVisibleFlags = new bool[3073];
        //界面常规可见性
        bool[] m_PanelAlwaysVisibleFlags = new bool[3073];
        //界面是否可交互
        bool[] m_PanelInteractFlags = new bool[3073];
        //渲染在TOP通道的界面
        UIID[] m_PanelsInTopCamera;
        //阻碍界面点击
        GameObject m_BlockUIClick;
        /// <summary>
        /// A negative value means no unblock is pending; otherwise UpdateBlockUIVisible hides
        /// m_BlockUIClick once Time.time reaches this value.
        /// </summary>
        float m_BlockUIEndTime = -1;

        /// <summary>
        /// Bitwise OR of the hide masks of every running panel that has a panel object, rebuilt by
        /// RefreshPanelVisibleAndMask.
        /// </summary>
        private int m_TotalUIMask = 0;
        /// <summary>
        /// Counts closes of panels whose hide mask was Hide; ActiveGC forces a collection on every
        /// fifth one.
        /// </summary>
        private int m_CloseUICount = 0;
        private UIID[] m_UIFilterEventList = new UIID[0];

        private const int SHELL_PANEL_SORTING_ORDER = 10;
        /// <summary>
        /// Step between consecutive canvas sorting orders; the first canvas also gets this value,
        /// so orders run 10, 20, 30 and so on.
        /// </summary>
        private const int INCR_LAYER_ORDER = 10;

        public int totalUIMask { get { return m_TotalUIMask; } }
        public UIRoot uiRoot { get { return m_UIRoot; } }
        public Camera uiCamera { get { return m_UICamera; } }
        public UnityEngine.EventSystems.EventSystem eventSystem { get { return m_EventSystem; } }
    
        //---------------------------------------------------------------------
        public bool IsOpened(UIID uiID)
        {
            // Cached panels do not count as opened; only entries in the running list match.
            return FindRunningPanel(uiID) != null;
        }

        public bool IsPageOpen(UIID panelID, UIID pageID)
        {
            UIPanelActive panelActive = FindRunningPanel(panelID);
            if (panelActive == null)
                return false;

            // Returns false when the panel is not running, without asking about the page.
            return panelActive.IsPageOpened(pageID);
        }

        public bool IsPanelActive(UIID uiid)
        {
            AbstractPanel panel = FindPanel(uiid);
            // Unity's bool conversion is false both for null and for a destroyed panel object, so
            // a destroyed panel reads as inactive instead of throwing.
            return panel && panel.panelActive.isVisible;
        }

        public AbstractPanel FindPanel(UIID uiID)
        {
            UIPanelActive panelActive = FindRunningPanel(uiID);
            if (panelActive != null)
                return panelActive.panel;
            return null;
        }

        /// <summary>
        /// 返回主面板ID
        /// </summary>
        public int FindMasterPanel(int panelID,bool IsRecursion = true)
        {
            // Follows masterPanel links through running panels and returns the instance id of the
            // last one reached. It returns 0 if panelID is not running, and panelID itself if that
            // panel has no master or its master is not running. With IsRecursion false only one
            // link is followed. Example: C depends on B and B on A; FindMasterPanel(C) returns A,
            // and with IsRecursion false it returns B.
            UIPanelActive currPanel = FindRunningPanelByPanelID(panelID);
            if (currPanel == null)
                return 0;

            if (currPanel.masterPanel == 0)
                return currPanel.instanceID;

            UIPanelActive masterPanel = FindRunningPanelByPanelID(currPanel.masterPanel);
            if (masterPanel == null)
                return currPanel.instanceID;

            if (!IsRecursion)
                return masterPanel.instanceID;

            return FindMasterPanel(masterPanel.instanceID,IsRecursion);
        }

        public T FindPanel<T>() where T : AbstractPanel
        {
            // Scans bottom to top and returns the lowest running panel of type T; the is check
            // also matches subclasses.
            for (int i = 0; i < m_RunningActives.Count; ++i)
            {
                UIPanelActive curr = m_RunningActives[i];
                if (curr.panel != null && curr.panel is T panel)
                    return panel;
            }

            return null;
        }
        
		public AbstractPanel FindPanelByPanelID(int panelID)
        {
            UIPanelActive panelActive = FindRunningPanelByPanelID(panelID);
            if (panelActive != null)
                return panelActive.panel;
            return null;
        }

        public StandardPanel FindTopStandardPanel()
        {
            // Scans from the top of the running list, so the highest StandardPanel wins.
            for (int i = m_RunningActives.Count - 1; i >= 0; i--)
            {
                if (m_RunningActives[i].panel != null && m_RunningActives[i].panel is StandardPanel panel)
                    return panel;
            }
            return null;
        }

        public int FindPanelSortIndex(UIID uiid)
        {
            AbstractPanel panel = FindPanel(uiid);
            if (panel == null)
                return 0;
            // Reads only the Canvas on the panel's own game object; 0 comes back when there is
            // none or when the panel is not running.
            Canvas canvas = panel.gameObject.GetComponent<Canvas>();
            if (canvas != null)
            {
                return canvas.sortingOrder;
            }
            return 0;
        }

        /// <summary>
        /// 从一组UIID里面 查询是不是当前UIList最顶端的界面
        /// </summary>
        /// <param name="findList"></param>
        /// <returns></returns>
        public UIID FindTopPanelInList(List<UIID> findList)
        {
            // Null or empty input yields NONE. Otherwise the result is the first running id found
            // scanning from the top that appears anywhere in findList, so the order of findList
            // does not matter.
            if (findList == null || findList.Count <= 0)
            {
                return UIID.NONE;
            }

            //遍历当前界面栈 判断栈顶最近的一个与findList匹配的界面
            for (int i = m_RunningActives.Count - 1; i >= 0; i--)
            {
                UIID mID = m_RunningActives[i].id;
                for (int j = 0; j < findList.Count; j++)
                {
                    if (findList[j] == mID)
                    {
                        return mID;
                    }
                }
            }

            return UIID.NONE;
        }

        /// <summary>
        /// 将Running UI按照从顶到底的顺序返回UIID集合
        /// </summary>
        /// <param name="result"></param>
        public void GetPanelList(List<UIID> result)
        {
            if (result == null)
                return;
            // The list is cleared first and then filled top first, so result[0] is the highest
            // running panel.
            result.Clear();
            for (int i = m_RunningActives.Count -1; i >= 0; i--)
            {
                result.Add(m_RunningActives[i].id);
            }
        }

        /// <summary>
        /// 依附方式打开新界面
        /// </summary>
        public int OpenDependPanel(int panelID, UIID uiID, Run<AbstractPanel> callBack, params object[] args)
        {
            // The new panel records panelID as its master and takes the master's sort layer, so
            // CheckCloseDependPanel closes it once the master stops running. Logs and returns 0
            // when the master is not running.
            UIPanelActive panelActive = FindRunningPanelByPanelID(panelID);
            if (panelActive == null)
            {
                Debugger.LogError("[UIModule:OpenDependPanel]can't find master panel " + panelID);
                return 0;
            }

            return InnerOpenPanel(uiID, panelID, panelActive.sortLayer, callBack, args);
        }
        
        public int OpenPanel(UIID uiID)
        {
            // These overloads differ only in sort layer and callback, and each returns the new
            // instance id, or 0 when the id has no table entry.
            return InnerOpenPanel(uiID, 0, PanelSortLayer.Auto, null);
        }

        public int OpenPanel(UIID uiID, params object[] args)
        {
            return InnerOpenPanel(uiID, 0, PanelSortLayer.Auto, null, args);
        }

        public int OpenPanel(UIID uiID, Run<AbstractPanel> callBack, params object[] args)
        {
            return InnerOpenPanel(uiID, 0, PanelSortLayer.Auto, callBack, args);
        }

        public int OpenTopPanel(UIID uiID, params object[] args)
        {
            // Top ranks the panel at UISortIndex.TOP_PANEL unless it carries an explicit
            // sortIndex, which places it above Auto panels.
            return InnerOpenPanel(uiID, 0, PanelSortLayer.Top, null, args);
        }

        public int OpenTopPanel(UIID uiID, Run<AbstractPanel> callBack, params object[] args)
        {
            return InnerOpenPanel(uiID, 0, PanelSortLayer.Top, callBack, args);
        }

        public int OpenBottomPanel(UIID uiID, params object[] args)
        {
            // Bottom ranks -1, below every Auto panel that has no explicit sortIndex.
            return InnerOpenPanel(uiID, 0, PanelSortLayer.Bottom, null, args);
        }

        public int OpenBottomPanel(UIID uiID, Run<AbstractPanel> callBack, params object[] args)
        {
            return InnerOpenPanel(uiID, 0, PanelSortLayer.Bottom, callBack, args);
        }

        /// <summary>
        /// 打开一个界面
        /// 第一个参数为必须的VIEW 界面实例，其他参数顺序 可以自定义，和你在自定义界面的构造函数中的参数设定一致即可
        /// </summary>
        public int OpenPanelCustom(UIID uiID, int masterPanel, PanelSortLayer layer, Run<AbstractPanel> callBack, params object[] args)
        {
            // A masterPanel of 0 means no master; a positive instance id ties this panel's
            // lifetime to that running panel.
            return InnerOpenPanel(uiID, masterPanel, layer, callBack, args);
        }

        /// <summary>
        /// 关闭所有的UI界面
        /// </summary>
        public void DestroyAllPanel(PanelCloseFilter filter = null)
        {
            //先析构运行的
            for (int i = m_RunningActives.Count - 1; i >= 0; i--)
            {
                // Closing a panel can remove others from the list, so an index past the shrunken
                // list is skipped instead of being read.
                if(i >= m_RunningActives.Count)
                    continue;
                UIPanelActive panel = m_RunningActives[i];
                // Panels the filter accepts are kept; a kept panel whose master was removed is
                // still closed afterwards by CheckCloseDependPanel.
                if (filter != null && filter(panel.id))
                    continue;
                m_RunningActivesMap.Remove(panel.instanceID);
                m_RunningActives.Remove(panel);
                // The panel is removed from both collections before Close, and true is the value
                // InnerClosePanel passes for panels that are not cached, so nothing goes back to
                // the cache here.
                panel.Close(true);
            }
            
            //再析构缓存的
            for (int i = m_CachedActives.Count - 1; i >= 0; i--)
            {
                if (i >= m_CachedActives.Count)
                    continue;
                UIPanelActive panel = m_CachedActives[i];
                if (filter != null && filter(panel.id))
                    continue;
                // Cached panels are closed with true as well, which empties the cache apart from
                // filtered entries.
                m_CachedActives.RemoveAt(i);
                panel.Close(true);
            }
           
            CheckCloseDependPanel();
            CheckResortPanel();
        }
        
        public void DestoryAllCachePanel()
        {
            for (int i = m_CachedActives.Count - 1; i >= 0; i--)
            {
                if(i >= m_CachedActives.Count)
                    continue;
                UIPanelActive panel = m_CachedActives[i];
                // Each cached panel is closed with true and dropped; running panels are not
                // touched.
                panel.Close(true);
                m_CachedActives.Remove(panel);
            }
        }
        
        public void CloseAllPanel(UIID uiID, string info = "")
        {
            if (!string.IsNullOrEmpty(info))
            {
                Debugger.LogInfo(HelperExtend.SafeFormat("ClosePanel {0} {1}", uiID.ToString(), info));
            }
            UIPanelActive panel = FindRunningPanel(uiID);
            // Closes every running instance of uiID one at a time and searches again after each
            // close, because dependents may close too. safeValue caps the loop: after the eleventh
            // close the method returns even if more instances remain.
            int safeValue = 10;
            int safeCount = 0;
            while (panel != null)
            {
                PanelHideMask hideMask = GetPanelHideMask(panel);
                InnerClosePanel(panel);
                // Dependents of the closed panel are closed before the next search, and ActiveGC
                // advances its Hide counter once per close.
                CheckCloseDependPanel();
                ActiveGC(hideMask);
                panel = FindRunningPanel(uiID);
                safeCount = safeCount + 1;
                if (safeCount > safeValue)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// 根据UIID关闭面板：默认关闭找到的第一个
        /// </summary>
        public void ClosePanel(UIID uiID, string info = "")
        {
            if (!string.IsNullOrEmpty(info))
            {
                Debugger.LogInfo(HelperExtend.SafeFormat("ClosePanel {0} {1}", uiID.ToString(), info));
            }
            // FindRunningPanel scans from the bottom, so when several instances exist the lowest
            // one in the order is closed.
            UIPanelActive panel = FindRunningPanel(uiID);
            if (panel == null)
                return;
            // The mask is read before closing, while the panel object still exists, because
            // GetPanelHideMask returns None for a missing panel.
            PanelHideMask hideMask = GetPanelHideMask(panel);
            InnerClosePanel(panel);
            CheckCloseDependPanel();
            panel = null;
            ActiveGC(hideMask);
        }

        public void ClosePanelByPanelID(int panelID)
        {
            // Same steps as ClosePanel, but the exact instance is picked through the map.
            UIPanelActive panel = FindRunningPanelByPanelID(panelID);
            if (panel == null)
                return;
            PanelHideMask hideMask = GetPanelHideMask(panel);
            InnerClosePanel(panel);
            CheckCloseDependPanel();
            panel = null;
            ActiveGC(hideMask);
        }

        public void SetAllPanelVisible(bool visible)
        {
            bool changed = false;
            // Only the per-UIID visible flags change; the always-visible and interact flags keep
            // their values. Visibility is recomputed once, and only if some flag actually changed.
            for (int i = 0; i < m_PanelVisibleFlags.Length; ++i)
            {
                if (m_PanelVisibleFlags[i] != visible)
                {
                    changed = true;
                    m_PanelVisibleFlags[i] = visible;
                }
            }

            if (changed)
                RefreshPanelVisibleAndMask();
        }

        public void SetAllPanelVisible(bool visible,params int[] excludeUID)
        {
            bool changed = false;
            for (int i = 0; i < m_PanelVisibleFlags.Length; ++i)
            {
                // Array indexes are compared with the excluded ints as UIID values, and excluded
                // entries keep their current flag. Example: SetAllPanelVisible(false, 5) hides
                // every id except 5.
                if (excludeUID != null)
                {
                    bool exc = false;
                    for (int j = 0; j < excludeUID.Length; ++j)
                    {
                        if (i == excludeUID[j])
                        {
                            exc = true;
                            break;
                        }
                    }
                    if (exc)
                        continue;
                }
                if (m_PanelVisibleFlags[i] != visible)
                {
                    changed = true;
                    m_PanelVisibleFlags[i] = visible;
                }
            }

            if (changed)
                RefreshPanelVisibleAndMask();
        }

        public void SetPanelInteract(UIID uiid,bool isInteract)
        {
            int indexid = (int)uiid;
            // Bounds come from the visible array, which has the same length as the interact array;
            // ids out of range are ignored.
            if (indexid < 0 || indexid >= m_PanelVisibleFlags.Length)
                return;
            if (m_PanelInteractFlags[indexid] != isInteract)
            {
                m_PanelInteractFlags[indexid] = isInteract;
                RefreshPanelVisibleAndMask();
            }
        }

        public void SetPanelVisible(UIID uiID, bool visible)
        {
            int indexid = (int)uiID;
            if (indexid < 0 || indexid >= m_PanelVisibleFlags.Length)
                return;
            // Recomputing runs only on an actual change, and it updates visibility and the total
            // mask without rebuilding the sort order.
            if (m_PanelVisibleFlags[indexid] != visible)
            {
                m_PanelVisibleFlags[indexid] = visible;
                RefreshPanelVisibleAndMask();
            }
        }

        /// <summary>
        /// 设置为常规可见的，不受任何mask影响
        /// </summary>
        public void SetPanelAlwaysVisible(UIID uiID, bool visible)
        {
            int indexid = (int)uiID;
            if (indexid < 0 || indexid >= m_PanelAlwaysVisibleFlags.Length)
                return;
            // IsPanelVisible and IsPanelInteract report an always-visible id as visible and
            // interactive whatever its other flags; RefreshPanelVisibleAndMask then still applies
            // the masks of panels above it.
            if (m_PanelAlwaysVisibleFlags[indexid] != visible)
            {
                m_PanelAlwaysVisibleFlags[indexid] = visible;
                RefreshPanelVisibleAndMask();
            }
        }

        public bool IsPanelVisible(UIID uiID)
        {
            int indexid = (int)uiID;
            if (indexid < 0 || indexid >= m_PanelVisibleFlags.Length)
                return false;
            // The always-visible flag takes precedence over the visible flag; ids out of range
            // read as not visible.
            if (m_PanelAlwaysVisibleFlags[indexid])
                return true;
            return m_PanelVisibleFlags[indexid];
        }

        public bool IsPanelInteract(UIID uiID)
        {
            int indexid = (int)uiID;
            if (indexid < 0 || indexid >= m_PanelInteractFlags.Length)
                return false;
            // Unless the id is always visible, interaction needs both the visible and the interact
            // flag.
            if (m_PanelAlwaysVisibleFlags[indexid])
                return true;
            return m_PanelVisibleFlags[indexid] && m_PanelInteractFlags[indexid];
        }

        public void SetPanelsInTopCamera(UIID[] panelsInTopCamera)
        {
            // The array is kept by reference and not copied, and every running and cached panel is
            // moved at once under the top or normal panel root.
            m_PanelsInTopCamera = panelsInTopCamera;
            UpdateAllPanelRoot();
            // Panels in the top camera ignore the masks; the next resort applies that.
            m_PanelSortingOrderDirty = true;
        }
        
        /// <summary>
        /// 获取层级索引
        /// </summary>
        public int GetSiblingIndex(int panelID)
        {
            // Returns the position in the running list, counting 0 at the bottom, or -1 when the
            // instance is not running. CheckResortPanel assigns transform sibling indexes in this
            // order but skips entries without a panel object, so the two numbers can differ.
            for (int i = 0; i < m_RunningActives.Count; i++)
            {
                if (m_RunningActives[i].instanceID == panelID)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// 用于设置动态的层级
        /// </summary>
        public bool SetSiblingIndex(int panelID, int index)
        {
            // Moves the running panel to index, clamped to the ends of the list, regardless of
            // sort indexes. The position holds until an AddRunningPanel call moves this panel
            // again. Returns false when the panel is not running.
            int findIndex = 0;
            for (; findIndex < m_RunningActives.Count; ++findIndex)
            {
                if (m_RunningActives[findIndex].instanceID == panelID)
                    break;
            }

            if (findIndex >= m_RunningActives.Count)
            {
                return false;
            }

            UIPanelActive c = m_RunningActives[findIndex];
            m_RunningActives.RemoveAt(findIndex);
            if (index <= 0)
            {
                m_RunningActives.Insert(0,c);
            }
            else if (index >= m_RunningActives.Count)
            {
                m_RunningActives.Add(c);
            }
            else
            {
                m_RunningActives.Insert(index,c);
            }
            // Marking dirty lets the next CheckResortPanel apply the new order to transforms and
            // canvas orders.
            m_PanelSortingOrderDirty = true;
            return true;
        }

        /// <summary>
        ///重新激活界面其下属的所有canvas。调用此函数前，需要处理的是将对应的ClosePanelEntity设置相应的mask
        /// </summary>
        public void ReactivePanel(int panelID)
        {
            // Re-inserts the running panel at the position its sort index gives, undoing any
            // SetSiblingIndex move, and marks the order dirty; panels that are not running are
            // ignored.
            AbstractPanel panel = FindPanelByPanelID(panelID);
            if (panel != null)
            {
                m_PanelSortingOrderDirty = true;
                AddRunningPanel(panel.panelActive);
            }
        }

        /// <summary>
        ///重新激活界面其下属的所有canvas。调用此函数前，需要处理的是将对应的ClosePanelEntity设置相应的mask
        /// </summary>
        public void SetCanvasChanged(int panelID)
        {
            // Re-reads the panel's canvases and canvas flags, then marks dirty so the next late
            // update assigns sorting orders to the refreshed canvas list.
            AbstractPanel panel = FindPanelByPanelID(panelID);
            if (panel != null && panel.panelActive != null)
            {
                m_PanelSortingOrderDirty = true;
                panel.panelActive.RefreshCanvas();
                panel.panelActive.RefreshCanvasFlag();
            }
        }
        public void FinishBlockUIClick()
        {
            // Returns without touching the end time when no blocker object exists.
            if (m_BlockUIClick == null)
            {
                return;
            }

            // Resetting to -1 stops UpdateBlockUIVisible from calling this again on every frame.
            m_BlockUIEndTime = -1f;
            m_BlockUIClick.SetActive(false);
        }

        //------------------------------ function -------------------------------
        /// <summary>
        /// 修改已打开界面的层级
        /// </summary>
        public void RefreshSortLayer(UIID uiID, PanelSortLayer sortLayer)
        {
            // Does nothing when the panel is not running or already has that layer. Otherwise the
            // panel moves to the position the new layer gives, though an explicit sortIndex still
            // outranks the layer in GetPanelSortIndex.
            UIPanelActive panelActive = FindRunningPanel(uiID);
            if (panelActive == null || panelActive.sortLayer == sortLayer)
            {
                return;    
            }

            panelActive.sortLayer = sortLayer;
            AddRunningPanel(panelActive);
            m_PanelSortingOrderDirty = true;
        }

        //------------------------------ override -------------------------------

        protected override void OnInit()
        {
            // The root has to exist before panels can be given a parent, and the visibility flags
            // start all true.
            InitUIRoot();
            ResetVisible();
            
            UIDataTable.InitUIDataTable();
            // A panel's hideMask or inspector change reaches its canvases and masks at the next
            // late update.
            m_Kernel.AddDynamicCommand(CommandID.OnPanelObjectChanged, OnPanelObjectChanged);
        }

        private void OnPanelObjectChanged(FireEngine.IVarList args)
        {
            // Argument 0 carries the panel instance id.
            SetCanvasChanged(args.GetInt32(0));
        }
        protected override void OnLateUpdate()
        {
            // Sorting and visibility are settled first, then each running panel updates its active
            // state, then the click blocker timer is checked.
            CheckResortPanel();
            UpdateActive();
            UpdateBlockUIVisible();
        }
        protected override void OnUpdate()
        {

        }

        protected override void OnReset()
        {
            //必须先清空所有页面
            DestroyAllPanel(null);
            // With every panel gone, the root is looked up again and the flags are reset; clearing
            // the top-camera list before UpdateAllPanelRoot deactivates the top root.
            InitUIRoot();
            ResetVisible();
            m_PanelsInTopCamera = null;

            UpdateAllPanelRoot();
        }

        //------------------------------ private ----------------------------
        private int InnerOpenPanel(UIID uiID, int masterPanel,PanelSortLayer sortLayer, Run<AbstractPanel> onOpened, params object[] args)
        {
            // Logs an error and returns 0 when the id has no table entry.
            UIData data = UIDataTable.Get(uiID);
            if (data == null)
            {
                Debugger.LogError("[UIModule:OpenPanel]can't find ui id int table " + uiID);
                return 0;
            }
            // Drops panels whose objects were destroyed outside this module before any lookup
            // could return them.
            CheckInvalid();
            //查找
            UIPanelActive panel = null;
            // Singleton ids reuse the running instance, which is moved to its new position and
            // opened again. Other ids skip this step, so each open adds another instance unless a
            // cached one exists.
            if (data.isSingleton)
            {
                panel = FindRunningPanel(uiID);
            }
            
            if(panel == null)
            {
                // A cached instance of the same id is taken out of the cache and marked visible.
                panel = GetCachedPanel(uiID);
            }

            if (panel == null)
            {
                panel = new UIPanelActive(m_Kernel,uiID);
                // The listener marks the order dirty on panel changes and moves panels that have
                // explicit sort indexes.
                panel.onPanelChanged.AddListener(OnPanelChanged);
            }

            // Master and layer are overwritten even on a reused instance, so reopening a singleton
            // replaces its previous master.
            panel.masterPanel = masterPanel;
            panel.sortLayer = sortLayer;
            // Inserted before Open, so the panel is already in the running list and the map while
            // Open runs.
            AddRunningPanel(panel);
            panel.Open(GetPanelRoot(uiID), onOpened, args);
            CheckResortPanel();
            // The returned instance id is what ClosePanelByPanelID, OpenDependPanel and the other
            // instance-id methods take.
            return panel.instanceID;
        }

        private void InnerClosePanel(UIPanelActive panel, bool checkResort = true)
        {
            // 如果找不到即没有Open，则直接关闭了（关闭两次）
            if (panel == null)
                return;

            CheckInvalid();

            // Only whether cacheCount is above zero is checked here; cached panels are closed with
            // false and kept in m_CachedActives for GetCachedPanel.
            bool toInactive = panel.data.cacheCount > 0;
            // Removal is guarded by the map, so a panel that is no longer running leaves the list
            // alone.
            if (m_RunningActivesMap.ContainsKey(panel.instanceID))
            {
                m_RunningActivesMap.Remove(panel.instanceID);
                m_RunningActives.Remove(panel);
            }
            if (toInactive)
            {
                m_CachedActives.Add(panel);
            }
            panel.Close(!toInactive);
            if (checkResort)
            {
                CheckResortPanel();
            }
        }

        //UI根节点
        private void InitUIRoot()
        {
            UIRoot uiRoot = null;
            // Three fallbacks: an active object named UIRoot, then any UIRoot including inactive
            // ones, then a new copy of the prefab loaded from Resources.
            var obj = GameObject.Find("UIRoot");
            if (obj != null)
            {
                uiRoot = obj.GetComponent<UIRoot>();
            }

            if (uiRoot == null)
            {
                uiRoot = GameObject.FindObjectOfType<UIRoot>(true);
            }

            if (uiRoot == null)
            {
                var go = Resources.Load("LR/UI/UIRoot") as GameObject;
                uiRoot = GameObject.Instantiate(go).GetComponent<UIRoot>();
            }

            m_UIRoot = uiRoot;
            m_UICamera = uiRoot.uiCamera;
            // EventSystem.current is read only here, so an event system created later is not
            // picked up until the next reset.
            m_EventSystem = UnityEngine.EventSystems.EventSystem.current;
        }

        /// <summary>
        /// 界面是否渲染在顶层摄像机
        /// </summary>
        private bool IsPanelInTopCamera(UIID id)
        {
            // Linear scan of the configured ids; with no list set, no panel renders in the top
            // camera.
            if (m_PanelsInTopCamera == null)
                return false;
            
            for (int i = 0; i < m_PanelsInTopCamera.Length; i++)
            {
                if (m_PanelsInTopCamera[i] == id)
                {
                    return true;
                }
            }

            return false;
        }

        private void UpdateAllPanelRoot()
        {
            // The top root is active only while at least one id is configured for the top camera.
            bool hasRenderInTopCamera = m_PanelsInTopCamera != null && m_PanelsInTopCamera.Length != 0;
            //是否有界面需要显示在TOP Camera里
            uiRoot.topUIRoot.gameObject.SetActive(hasRenderInTopCamera);

            // Running and cached panels are both re-rooted, so every panel sits under the root
            // GetPanelRoot now gives.
            for (int i = 0; i < m_RunningActives.Count; i++)
            {
                m_RunningActives[i].root = GetPanelRoot(m_RunningActives[i].id);
            }

            for (int i = 0; i < m_CachedActives.Count; i++)
            {
                m_CachedActives[i].root = GetPanelRoot(m_CachedActives[i].id);
            }
        }

        private UIPanelActive GetCachedPanel(UIID id)
        {
            for (int i = 0; i < m_CachedActives.Count; ++i)
            {
                if (m_CachedActives[i].id == id)
                {
                    UIPanelActive panel = m_CachedActives[i];
                    // The first match in cache order is used, and it is marked visible as it
                    // leaves the cache.
                    panel.isVisible = true;
                    m_CachedActives.RemoveAt(i);
                    return panel;
                }
            }
            return null;
        }

        private void OnPanelChanged(UIPanelActive panel)
        {
            m_PanelSortingOrderDirty = true;
            // Only running panels with an explicit sortIndex are moved; the order is marked dirty
            // in every case.
            if(panel.sortIndex != 0 && m_RunningActivesMap.ContainsKey(panel.instanceID))
            {
                AddRunningPanel(panel);
            }
        }

        private void AddRunningPanel(UIPanelActive panel)
        {
            // A panel that is already running is taken out first so it is not compared with
            // itself; a new one is added to the map.
            if (m_RunningActivesMap.ContainsKey(panel.instanceID))
            {
                m_RunningActives.Remove(panel);
            }
            else
            {
                m_RunningActivesMap.Add(panel.instanceID, panel);
            }

            // Insertion keeps equal indexes in opening order: scanning from the top, the panel
            // goes just above the highest entry whose index is less than or equal to its own.
            // Example: with indexes [-1, 0, 0, TOP] a new Auto panel (0) skips TOP, stops at the
            // second 0, gets index 3 and lands below the Top panel. If every entry is larger,
            // index stays 0 and the panel goes to the bottom.
            int index = 0;
            int sortIndex = GetPanelSortIndex(panel);
            for (int i = m_RunningActives.Count - 1; i >= 0; --i)
            {
                int sortIndex2 = GetPanelSortIndex(m_RunningActives[i]);
                if (sortIndex >= sortIndex2)
                {
                    index = i + 1;
                    break;
                }
            }

            if (index < m_RunningActives.Count)
            {
                m_RunningActives.Insert(index, panel);
            }
            else
            {
                m_RunningActives.Add(panel);
            }
        }

        private void CheckResortPanel()
        {
            if (!m_PanelSortingOrderDirty)
                return;

            // The flag is cleared before the work, so flags set by callbacks during the resort
            // schedule another pass.
            m_PanelSortingOrderDirty = false;

            // Walks bottom to top: transforms get sibling 0, 1, 2 and so on among panels that have
            // objects, and every non-null canvas of every panel gets an increasing order. Example:
            // a first panel with two canvases gets 10 and 20, and the next one with one canvas
            // gets 30.
            int sib = 0;//层级索引
            int orderValue = INCR_LAYER_ORDER;
            for (int i = 0; i < m_RunningActives.Count; i++)
            {
                UIPanelActive panel = m_RunningActives[i];
                if (panel.panel != null)
                    panel.panel.transform.SetSiblingIndex(sib++);

                Canvas[] canvas = m_RunningActives[i].allCanvas;
                List<bool> canvasTagList = m_RunningActives[i].canvasTagList;
                for (int j = 0; j < canvas.Length; j++)
                {
                    Canvas screenCanvas = canvas[j];
                    // The parallel tag list decides the shader channels for canvas j.
                    bool checkTag = HelperExtend.SafeGetData(canvasTagList, j);
                    if (screenCanvas != null)
                    {
                        screenCanvas.overrideSorting = true;
                        screenCanvas.pixelPerfect = false;
                        screenCanvas.sortingOrder = orderValue;
                        orderValue += INCR_LAYER_ORDER;
                        SetCanvasAdditionalShader(checkTag, screenCanvas);
                    }
                }
            }

            // Visibility depends on the new order, so it is recomputed after every resort, and
            // then listeners are told the order changed.
            RefreshPanelVisibleAndMask();

            //向UI发送界面层级发生变化的事件
            m_Kernel.CommandDynamic(CommandID.OnPanelUpdate, null);
        }

        private void SetCanvasAdditionalShader(bool checkTag, Canvas canvas)
        {
            if (canvas == null)
                return;

            // Tagged canvases get exactly TexCoord1. Untagged canvases lose any channel setting
            // other than TexCoord1, and one already at TexCoord1 is left as it is.
            if (checkTag)
            {
                if (canvas.additionalShaderChannels != AdditionalCanvasShaderChannels.TexCoord1)
                {
                    canvas.additionalShaderChannels = AdditionalCanvasShaderChannels.TexCoord1;
                }
            }
            else
            {
                if (canvas.additionalShaderChannels != AdditionalCanvasShaderChannels.TexCoord1 && canvas.additionalShaderChannels != AdditionalCanvasShaderChannels.None)
                {
                    canvas.additionalShaderChannels = AdditionalCanvasShaderChannels.None;
                }
            }
        }

        private void CheckCloseDependPanel()
        {
            bool check = true;
            bool mustGC = false;

            //只检查如下几种类型的
            //NormalPanel
            while (check)
            {
                // Each pass closes at most one orphan, meaning a running panel whose positive
                // master id is missing from the map, and then restarts because closing it may
                // orphan its own dependents. Example: with C depending on B, B on A and A closed,
                // the first pass closes B, the next closes C, and the third finds none.
                check = false;
                for (int i = m_RunningActives.Count - 1; i >= 0; --i)
                {
                    if (i >= m_RunningActives.Count)
                        continue;
                    UIPanelActive panelActive = m_RunningActives[i];
                    // The mask is read before closing, and if any closed orphan had Hide, ActiveGC
                    // is called once after the loop.
                    PanelHideMask mask = GetPanelHideMask(panelActive);
                    if (panelActive.masterPanel > 0 && !m_RunningActivesMap.ContainsKey(panelActive.masterPanel))
                    {
                        //界面的header找不到
                        InnerClosePanel(panelActive);
                        check = true;
                        if (mask == PanelHideMask.Hide)
                        {
                            mustGC = true;
                        }
                        break;
                    }
                }
            }

            if (mustGC)
            {
                ActiveGC(PanelHideMask.Hide);
            }
        }
        
        private void RefreshPanelVisibleAndMask()
        {
            // Walks top to bottom and ORs each panel's hide mask into ormask only after setting
            // that panel's own state, so a panel is affected only by panels above it. Example:
            // with C on top carrying Hide, C stays visible and every panel below is hidden;
            // UnInteractive works the same way for interaction. Top-camera panels end visible and
            // interactive regardless, but their masks still apply to panels below them.
            int ormask = 0;
            for (int i = m_RunningActives.Count - 1; i >= 0; --i)
            {
                UIPanelActive act = m_RunningActives[i];
                // Entries without a panel object are skipped and add no mask.
                if (act.panel == null)
                    continue;
                bool visible = true;
                bool interactive = true;
                if (!IsPanelVisible(act.id))
                {
                    visible = false;
                }

                if (!IsPanelInteract(act.id))
                {
                    interactive = false;
                }
                //--------将以前的mask支持过来
                if ((ormask & (byte)PanelHideMask.Hide) > 0)
                {
                    visible = false;
                }
                if ((ormask & (byte)PanelHideMask.UnInteractive) > 0)
                {
                    interactive = false;
                }

                
                if (IsPanelInTopCamera(act.id))
                {
                    visible = true;
                    interactive = true;
                }
                
                act.isVisible = visible;
                act.isInteractive = interactive;
                if (act.panel != null)
                {
                    ormask |= (byte)act.panel.hideMask;
                }
            }

            // The stored total includes the masks of every running panel that has an object.
            m_TotalUIMask = ormask;
        }
        
        /// <summary>
        /// An explicit sortIndex takes precedence over the layer. Otherwise Bottom ranks -1, Auto 0
        /// and Top UISortIndex.TOP_PANEL, so explicit indexes at or above it sort above Top panels.
        /// </summary>
        private int GetPanelSortIndex(UIPanelActive panel)
        {
            if (panel.sortIndex != 0)
                return panel.sortIndex;

            if (panel.sortLayer == PanelSortLayer.Bottom)
                return -1;

            if(panel.sortLayer == PanelSortLayer.Top)
                return UISortIndex.TOP_PANEL;
             
            return 0;
        }
        
        private void UpdateActive()
        {
            for (int i = 0; i < m_RunningActives.Count; i++)
            {
                if(i >= m_RunningActives.Count)
                    continue;
                // Runs on every late update for each running panel, bottom to top.
                m_RunningActives[i].UpdateActive();
            }
        }
        
        private void CheckInvalid()
        {
            //主动检查界面实例被销毁的回调是否被执行，没执行则进行矫正
            for (int i = m_RunningActives.Count - 1; i >= 0; --i)
            {
                if(i >= m_RunningActives.Count)
                    continue;
                UIPanelActive panelActive = m_RunningActives[i];
                // Only entries with recorded canvases are checked; when the panel object has been
                // destroyed, the entry is dropped from the list and the map, closed with true, and
                // an error is logged.
                if (panelActive.allCanvas.Length != 0 && panelActive.panel == null)
                {
                    m_RunningActivesMap.Remove(panelActive.instanceID);
                    m_RunningActives.RemoveAt(i);
                    panelActive.Close(true);
                    Debugger.LogError("[UIModule:CheckInvalid]panel destroyed unmanaged, try to repair it " + panelActive.id);
                }
            }

            for (int i = m_CachedActives.Count - 1; i >= 0; --i)
            {
                if(i >= m_CachedActives.Count)
                    continue;
                UIPanelActive panelActive = m_CachedActives[i];
                if (panelActive.allCanvas.Length != 0 && panelActive.panel == null)
                {
                    m_CachedActives.RemoveAt(i);
                    panelActive.Close(true);
                    Debugger.LogError("[UIModule:CheckInvalid]panel destroyed unmanaged, try to repair it " + panelActive.id);
                }
            }
        }

        private UIPanelActive FindRunningPanel(UIID id)
        {
            // Bottom-first scan: when several instances of an id are running, the lowest one is
            // returned.
            for (int i = 0; i < m_RunningActives.Count; ++i)
            {
                if (m_RunningActives[i].id == id)
                {
                    return m_RunningActives[i];
                }
            }

            return null;
        }

        private UIPanelActive FindRunningPanelByPanelID(int panelID)
        {
            if (m_RunningActivesMap.ContainsKey(panelID))
            {
                return m_RunningActivesMap[panelID];
            }

            return null;
        }

        private Transform GetPanelRoot(UIID id)
        {
            // Panels configured for the top camera are parented under the top root, and all others
            // under the normal panel root.
            if (IsPanelInTopCamera(id))
            {
                return uiRoot.topUIPanelRoot;
            }

            return uiRoot.panelRoot;
        }

        /// <summary>
        /// Visibility and interactive flags are all reset to true; the always-visible flags are
        /// left as they are.
        /// </summary>
        private void ResetVisible()
        {
            for (int i = 0; i < m_PanelVisibleFlags.Length; ++i)
            {
                m_PanelVisibleFlags[i] = true;
                m_PanelInteractFlags[i] = true;
            }
        }

        private void ActiveGC(PanelHideMask hideMask)
        {
            // Only closes of Hide panels count, and the counter is shared by every close path, so
            // GC.Collect runs on the 5th, 10th, 15th such close.
            if (hideMask == PanelHideMask.Hide)
            {
                m_CloseUICount++;
                if (m_CloseUICount % 5 == 0)
                    GC.Collect();
            }
        }

        private PanelHideMask GetPanelHideMask(UIPanelActive panel)
        {
            // None is returned for a missing entry and for a panel object that is null or
            // destroyed.
            if (panel == null || panel.panel == null)
            {
                return PanelHideMask.None;
            }
            return panel.panel.hideMask;
        }
        
        private void UpdateBlockUIVisible()
        {
            // A negative end time means nothing is pending; otherwise the blocker is hidden on the
            // first late update at or after that time.
            if (m_BlockUIEndTime < 0)
            {
                return;
            }
            if (Time.time < m_BlockUIEndTime)
            {
                return;
            }

            FinishBlockUIClick();
        }

        private bool IsUploadEvent(UIID uid)
        {
            for (int i = 0; i < m_UIFilterEventList.Length; i++)
            {
                if (uid == m_UIFilterEventList[i])
                {
                    return false;
                }
            }
            
            return true;
        }
    }
}
