/*
 * Manages one UI panel and the pages attached to it: loading their resources, instantiating
 * prefabs, and running the page lifecycle callbacks (OnCreate, OnOpen, OnClose, OnDispose).
 * UIPanelActive keeps a PageInfo record for the main page, every nested AbstractPage found inside
 * a prefab, and every page attached later. Each record moves through load, create, open, close and
 * cache, and each change is reported through onPanelChanged and kernel commands. AbstractPage is
 * the component side: pages reach their owning UIPanelActive through panelActive to attach,
 * detach, find and signal sibling pages. Open must come first; until the main page's prefab is
 * created, panel-dependent calls do little or nothing.
 */
using System.Collections.Generic;
using FireEngine;
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;


namespace Com
{
    /// <summary>
    /// Owns the whole page list of one panel instance. The main page is always the first PageInfo
    /// created, and m_Panel is set from it once its prefab is instantiated. Pages are never removed
    /// from m_PageList except by a destroying Close; detaching only marks them cached so that a
    /// later attach can reuse them.
    /// </summary>
    public class UIPanelActive
    {
        /// <summary>
        /// Raised with the owning UIPanelActive whenever its set of open or attached pages changes.
        /// </summary>
        public class PanelChangeEvent : UnityEvent<UIPanelActive>
        {
        }

        /// <summary>
        /// Shared by all panels. PageInfo pre-increments it, so the first page ever created gets
        /// instanceID 1. Instance ids are therefore never 0, which lets AttachPage return 0 to mean
        /// failure.
        /// </summary>
        static int m_SerialID = 0;

        IKernel m_Kernel;
        AbstractPanel m_Panel;
        PageInfo m_MainPage;
        /// <summary>
        /// Callback given to Open. It is run each time OpenPanel completes, so a cached panel that
        /// is reopened runs it again.
        /// </summary>
        Run<AbstractPanel> m_OnPanelOpened;

        bool m_IsVisible = true;
        bool m_IsInteractive = true;

        Vector3 m_OriginalPos;

        /// <summary>
        /// True while OpenPageList drains m_OpenningList. Pages opened during that time are queued
        /// rather than opened recursively.
        /// </summary>
        bool m_IsOpenning = false;

        List <PageInfo> m_PageList = new List<PageInfo>();
        PanelChangeEvent m_OnPanelChanged = new PanelChangeEvent();
        /// <summary>
        /// Filled by RefreshCanvas, which includes inactive children. It must be refreshed before
        /// RefreshCanvasFlag, because the flag list is index-aligned with it.
        /// </summary>
        Canvas[] m_AllCanvas = new Canvas[0];
        /// <summary>
        /// Parallel to m_AllCanvas: entry i is true when canvas i has a TMP_Text somewhere below
        /// it.
        /// </summary>
        List<bool> m_CanvasTagList = new List<bool>();

        /// <summary>
        /// Queue of pages waiting to be opened. It is consumed from the front, so pages open in the
        /// order they were added.
        /// </summary>
        List <PageInfo> m_OpenningList = new List<PageInfo>();
        /// <summary>
        /// Page UIIDs opened at least once since the last Close. It decides the "first" flag sent
        /// with OnPageOpen.
        /// </summary>
        HashSet<UIID> m_OpenedPageSet = new HashSet<UIID>();

        public UIID id
        {
            get { return m_MainPage.id; }
        }

        public int instanceID
        {
            get { return m_MainPage.instanceID; }
        }

        public AbstractPanel panel
        {
            get { return m_Panel; }
        }

        public UIData data
        {
            get { return m_MainPage.data; }
        }

        /// <summary>
        /// Write-only. Setting it after creation moves the existing panel under the new root
        /// immediately. Before creation, the new root is only stored and used when the prefab is
        /// instantiated.
        /// </summary>
        public Transform root
        {
            set 
            {
                m_MainPage.root = value;
                if (m_Panel != null) {
                    RefreshParent(m_MainPage);
                }
            }
        }

        public bool isVisible 
        {
            get { return m_IsVisible; }
            set {
                if (m_IsVisible == value) return;

                // Only when a created panel goes from visible to hidden is its current position
                // saved, so a second hide never overwrites it with a hidden-state position.
                if (m_IsVisible && m_Panel != null)
                {
                    if (m_Panel.transform is RectTransform rectTransform) {
                        m_OriginalPos = rectTransform.anchoredPosition;
                    } else {
                        m_OriginalPos = m_Panel.transform.localPosition;
                    }
                }

                m_IsVisible = value;
                RefreshPanelVisible();
            }
        }

        public bool isInteractive
        {
            get { return m_IsInteractive; }
            set {
                if (m_IsInteractive == value) return;
                m_IsInteractive = value;
                RefreshPanelInteractive();
            }
        }

        public bool hasOpened
        {
            get { return m_MainPage.isOpened; }
        }

        public int masterPanel
        {
            get; set;
        }

        public PanelSortLayer sortLayer { get; set; }
        /// <summary>
        /// Reads the panel component's sortIndex, falling back to 0 while the prefab has not been
        /// created.
        /// </summary>
        public int sortIndex
        {
            get 
            {
                if (m_Panel!=null) 
                    return m_Panel.sortIndex; 
                return 0; 
            }
        }

        public Canvas[] allCanvas
        {
            get { return m_AllCanvas; }
        }

        public List<bool> canvasTagList
        {
            get { return m_CanvasTagList; }
        }

        public PanelChangeEvent onPanelChanged
        {
            get { return m_OnPanelChanged; }
        }

        /// <summary>
        /// The main page is flagged inner and added to the list first, so FindPage and Close always
        /// see it, even before anything is loaded.
        /// </summary>
        public UIPanelActive(IKernel kernel, UIID id)
        {
            m_Kernel = kernel;
            m_MainPage = new PageInfo(id);
            m_MainPage.isInner = true;
            m_PageList.Add(m_MainPage);
        }


        /// <summary>
        /// Returns true once the request is accepted, not once the panel is shown, because loading
        /// may finish later. It returns false only when the root is missing or there is no UIData
        /// for the id.
        /// </summary>
        public bool Open(Transform root, Run<AbstractPanel> onOpened, object[] args)
        {
            m_MainPage.root = root;
            m_MainPage.openArgs = args;
            m_OnPanelOpened = onOpened;
            if (m_MainPage.root == null) 
            {
                Debugger.LogWarning("[UIPanelActive:Open]root is null.");
                return false;
            }
            if (m_MainPage.data == null) 
            {
                Debugger.LogWarning("[UIPanelActive:Open]can't find ui data " + m_MainPage.id.ToString());
                return false;
            }

            // Three paths. With no loader, or a loader still running, the resources load and then
            // the panel is created. With resources ready but no panel, the panel is created
            // directly. With an existing panel, the cached panel is simply reopened.
            if (m_MainPage.loader == null || !m_MainPage.loader.isFinish) 
            {
                LoadPage(m_MainPage, () => {
                    CreatePanel();
                }, true);
            }
            else 
            {
                if (m_Panel == null)
                {
                    CreatePanel();
                }
                else
                {
                    OpenPanel();
                }
            }
            return true;
        }

        /// <summary>
        /// Closes every page in reverse list order. With destroy it also disposes pages, releases
        /// their loaders, destroys the panel object and clears the list. Without destroy it keeps
        /// everything and only hides the panel, so a later Open takes the reopen path.
        /// </summary>
        public bool Close(bool destroy)
        {
            var pageList = m_PageList;
            for (int i = pageList.Count - 1; i >= 0; i--)
            {
                // Callbacks run inside this loop may shrink the list. For example, a nested
                // destroying Close clears it. This check skips indices that no longer exist.
                if (i >= pageList.Count)
                    continue;
                var pageInfo = pageList[i];
                ClosePage(pageInfo);
                if (destroy)
                {
                    if (pageInfo.page != null)
                    {
                        // OnDispose runs after ClosePage, so a page that was open sees OnClose
                        // before OnDispose.
                        ERunner.Run(pageInfo.page.OnDispose);
                    }

                    if (pageInfo.loader != null)
                    {
                        pageInfo.loader.ReleaseAll();
                        pageInfo.loader = null;
                    }
                }
            }


            if (destroy)
            {
                //销毁Panel
                if (m_Panel != null)
                {
                    UnityEngine.Object.Destroy(m_Panel.gameObject);
                    m_Panel = null;
                }
                m_PageList.Clear();
            }
            else
            {
                // Only the main page is marked cached here. Inner and attached pages keep their
                // flags, and OpenPanel reopens all of them through OpenPageList.
                m_MainPage.isCached = true;
                if (m_Panel != null)
                {
                    m_Panel.gameObject.SetActive(false);
                }
            }

            // Cleared so that the next open of each page reports first = true again.
            m_OpenedPageSet.Clear();

            m_OnPanelChanged.Invoke(this);
            // Reports the close to the kernel, passing the panel's id and instance id in a
            // VarList.
            m_Kernel.CommandDynamic(CommandID.OnPanelClose, VarList.AllocAutoVarList() < (int)id < instanceID);
            return true;
        }

        /// <summary>
        /// Returns the instance id of the reused or new page, or 0 when the UIID has no table data.
        /// The id is returned even while loading is still pending, so callers can detach or query
        /// the page before it exists.
        /// </summary>
        public int AttachPage(UIID pageUIID, Transform root, Run<AbstractPage> onOpened, bool isSingleton, bool isLoadSync, params object[] args)
        {
            var data = UIDataTable.Get(pageUIID);
            if (data == null)
            {
                Debugger.LogWarning("[UIPanelActive:AttachPage]can't find ui data in table " + pageUIID.ToString());
                return 0;
            }

            // Reuses an existing record when possible. Otherwise a fresh PageInfo with a new
            // instance id is appended.
            var pageInfo = FindPageForAttach(pageUIID, isSingleton);
            if (pageInfo == null)
            {
                pageInfo = new PageInfo(pageUIID);
                m_PageList.Add(pageInfo);
            }

            pageInfo.isCached = false;
            pageInfo.isSingleton = isSingleton;
            pageInfo.root = root;
            pageInfo.openArgs = args;
            pageInfo.onOpened = onOpened;
            // The page already exists, which only happens for a reused record. It is reactivated
            // and opened at once, without loading.
            if (pageInfo.page != null)
            {
                pageInfo.page.gameObject.SetActive(true);
                // If an outer OpenPageList is still draining, the page is removed from its queue
                // so it is not opened a second time after this direct open.
                if (m_IsOpenning)
                {
                    m_OpenningList.Remove(pageInfo);
                }
                OpenPage(pageInfo);
                return pageInfo.instanceID;
            }

            // New page, or a reused record whose prefab was never created. Loading runs first, and
            // CreatePage then instantiates and opens the page.
            LoadPage(pageInfo, () => {
                CreatePage(pageInfo);
            }, isLoadSync);
            return pageInfo.instanceID;
        }

        /// <summary>
        /// Detaches every record with this UIID, so all non-singleton copies are hidden together.
        /// </summary>
        public bool DettachPage(UIID pageUIID)
        {
            for (int i = 0; i < m_PageList.Count; ++i)
            {
                if (m_PageList[i].id == pageUIID)
                {
                    DettachPageWithInstanceID(m_PageList[i].instanceID);
                }
            }
            return true;
        }

        /// <summary>
        /// Marks the page cached and deactivates its object without destroying it. The record stays
        /// in m_PageList, where FindPageForAttach can pick it up again. Returns false only for an
        /// unknown instance id.
        /// </summary>
        public bool DettachPageWithInstanceID(int pageID)
        {
            PageInfo pageInfo = FindPage(pageID);
            if (pageInfo == null) return false;
            pageInfo.isCached = true;
            if (pageInfo.page != null)
            {
                pageInfo.page.gameObject.SetActive(false);
            }
            ClosePage(pageInfo);
            m_OnPanelChanged.Invoke(this);
            return true;
        }


        /// <summary>
        /// Looks only at the first record with this UIID. A later attached copy is not considered
        /// when the first one is cached.
        /// </summary>
        public bool IsPageAttached(UIID pageUIID)
        {
            PageInfo pageInfo = FindPage(pageUIID);
            if (pageInfo != null && !pageInfo.isCached)
                return true;
            return false;
        }

        public bool IsPageOpened(UIID pageUIID)
        {
            PageInfo pageInfo = FindPage(pageUIID);
            if (pageInfo != null && pageInfo.isOpened)
                return true;
            return false;
        }

        public bool IsPageOpened(int instanceID)
        {
            PageInfo pageInfo = FindPage(instanceID);
            if (pageInfo != null && pageInfo.isOpened)
                return true;
            return false;
        }


        public AbstractPage FindPage(UIID uiid, out bool isOpened)
        {
            isOpened = false;
            var pageInfo = FindPage(uiid);
            if (pageInfo != null)
            {
                isOpened = pageInfo.isOpened;
                return pageInfo.page;
            }
            return null;
        }

        /// <summary>
        /// Fills the caller's list with pages that are attached and instantiated, whether or not
        /// they are currently opened. A null list is ignored.
        /// </summary>
        public void GetPageList(List<AbstractPage> pageList)
        {
            if (pageList == null)
                return;
            pageList.Clear();
            for (int i = 0; i < m_PageList.Count; i++) 
            {
                if (!m_PageList[i].isCached && m_PageList[i].page != null) 
                {
                    pageList.Add(m_PageList[i].page);
                }
            }
        }

        /// <summary>
        /// Returns the first matching page in list order, so the main page is checked before nested
        /// and attached ones.
        /// </summary>
        public T FindPage<T>(bool includeCached = false) where T: AbstractPage
        {   
            for (int i = 0; i < m_PageList.Count; i++) 
            {
                if ((includeCached || !m_PageList[i].isCached) 
                    && m_PageList[i].page != null 
                    && m_PageList[i].page is T page)
                {
                    return page;
                }
            }

            return default(T);
        }

        /// <summary>
        /// Syncs each record's isOpened with whether its object is active in the hierarchy, then
        /// ticks timers on open pages. It walks backwards and rechecks the bounds because the open
        /// and close callbacks can change the list.
        /// </summary>
        public void UpdateActive()
        {
            float now = Time.time;
            var pageList = m_PageList;
            for (int i = pageList.Count-1; i >= 0; i--)
            {
                if (i >= pageList.Count)
                    continue;
                var pageInfo = pageList[i];
                if (pageInfo.isCached)
                    continue;
                if (pageInfo.page == null)
                    continue;

                // activeInHierarchy also reflects inactive ancestors. Hiding a parent object
                // therefore closes its child pages on the next update, and showing it again
                // reopens them.
                bool isActive = pageInfo.page.gameObject.activeInHierarchy;
                if (pageInfo.isOpened != isActive) 
                {
                    if (isActive) {
                        OpenPage(pageInfo);
                    }
                    else {
                        // A main page that went inactive goes through its virtual CloseSelf. Any
                        // other page is only closed: it stays attached and reopens here once it
                        // becomes active again.
                        if (m_MainPage == pageInfo) {
                            pageInfo.page.CloseSelf();
                        }
                        else {
                            ClosePage(pageInfo);
                        }
                    }
                }

                // The page is checked again because the OpenPage or ClosePage callbacks above may
                // have cleared it.
                if (pageInfo.isOpened && pageInfo.page != null)
                {
                    pageInfo.page.UpdateTimer(now);
                }
            }
        }

        /// <summary>
        /// Does nothing before the panel exists, so the previous array, empty at first, is kept.
        /// </summary>
        public void RefreshCanvas()
        {
            if (m_Panel != null) {
                m_AllCanvas = m_Panel.GetComponentsInChildren<Canvas>(true);
            }
        }

        public void RefreshCanvasFlag()
        {
            m_CanvasTagList.Clear();
            var allCanvas = m_AllCanvas;
            if (allCanvas == null)
                return;
            for (int i = 0; i < allCanvas.Length; ++i) 
            {
                bool haveTextComponent = allCanvas[i].GetComponentInChildren<TMPro.TMP_Text>(true) != null;
                m_CanvasTagList.Add(haveTextComponent);
            }
        }

        /// <summary>
        /// Lets the panel class declare extra resources. A public static OnPrepareResource on
        /// data.panelClassType is called through reflection before loading starts. Its single
        /// argument is the open arguments array.
        /// </summary>
        void PrepareStaticResource(PageInfo pageInfo)
        {
            if (pageInfo.data.panelClassType == null) 
            {
                return;
            }
            
            var method = pageInfo.data.panelClassType.GetMethod("OnPrepareResource",
                System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static
            );
            if (method == null)
            {
                return;
            }

            // The open arguments are wrapped as the one parameter, so OnPrepareResource must take
            // an object[]. A null return means no extra resources.
            var ret = method.Invoke(null, new object[] { pageInfo.openArgs });
            if (ret == null)
            {
                return;
            }

            // Only List<string> and string results are used. Any other return type is ignored.
            if (ret is List<string> resList)
            {
                pageInfo.loader.AddResList(resList);
            }
            else if (ret is string res)
            {
                pageInfo.loader.AddRes(res);
            }
        }


        /// <summary>
        /// Returns the text after the last "/" in data.name. For example, "UI/Bag/BagPanel" gives
        /// lastIndex 6 and length 15 - 6 - 1 = 8, so the result is "BagPanel". With no slash, or a
        /// trailing slash that makes length 0, the name is returned unchanged.
        /// </summary>
        string GetPanelName(PageInfo pageInfo)
        {
            string panelName = pageInfo.data.name;
            int lastIndex = panelName.LastIndexOf("/");
            int length = panelName.Length - lastIndex - 1;
            if (lastIndex > -1 && length > 0) {
                panelName = panelName.Substring(lastIndex + 1, length);
            }
            return panelName;
        }
        void PrepareResource(PageInfo pageInfo, string panelName)
        {
            if (pageInfo == null || pageInfo.data == null)
            {
                return;
            }
            var resourceList = new List<string>();

            pageInfo.loader.AddResList(resourceList);
        }

        /// <summary>
        /// Runs once the main page's resources are loaded. It builds the main page and its nested
        /// pages, records the starting position, gathers canvases, and then opens the panel.
        /// </summary>
        void CreatePanel()
        {
            if (m_Panel != null) {
                Debugger.LogWarning("[UIPanelActive:CreatePanel]panel is already created " + m_MainPage.data.fullPath);
                return;
            }

            var pageList = CreateAllPages(m_MainPage);
            if (pageList == null)
                return;

            // Records the freshly created position: anchoredPosition for UI transforms,
            // localPosition for anything else.
            if (m_Panel.transform is RectTransform rectTransform) {
                m_OriginalPos = rectTransform.anchoredPosition;
            } else {
                m_OriginalPos = m_Panel.transform.localPosition;
            }

            RefreshCanvas();
            RefreshCanvasFlag();

            OpenPanel();
        }

        /// <summary>
        /// Shared by first creation and reopening of a cached panel. It activates the panel, opens
        /// every attached page, reapplies the visible and interactive state, then runs the open
        /// callback and notifications.
        /// </summary>
        void OpenPanel()
        {
            if (m_Panel == null) 
            {
                Debugger.LogWarning("[UIPanelActive:OpenPanel]panel object is null.");
                return;
            }
            // The flag is cleared before OpenPageList, because OpenPage skips cached records and
            // would otherwise leave the main page closed.
            m_MainPage.isCached = false;
            m_Panel.gameObject.SetActive(true);
            // Opens the whole m_PageList, so pages that were cached earlier stay skipped by
            // OpenPage while all others reopen.
            OpenPageList(m_PageList);
            RefreshPanelVisible();
            RefreshPanelInteractive();

            if (m_OnPanelOpened != null) {
                ERunner.Run(m_OnPanelOpened, m_Panel);
            }
            m_OnPanelChanged.Invoke(this);
            // Reports the open to the kernel with the panel's id and instance id, after the local
            // callbacks have run.
            m_Kernel.CommandDynamic(CommandID.OnPanelOpen, VarList.AllocAutoVarList() < (int)id < instanceID);
        }

        /// <summary>
        /// On the first load of a page it creates a ResLoader and queues the static resources and
        /// the prefab at data.fullPath. Later calls restart the existing loader. In both cases
        /// onFinish runs only when the page is still uncached at completion, so a page detached or
        /// closed while loading is not created then.
        /// </summary>
        void LoadPage(PageInfo pageInfo, Run onFinish, bool isMainPanel)
        {
            if (pageInfo == null)
            {
                return;
            }

            string panelName = GetPanelName(pageInfo);

            bool trySync = true;
            if (pageInfo.loader != null)
            {
                pageInfo.loader.tag = "UIPanelActive";
                pageInfo.loader.tryLoadSync = trySync;
                // Restarts an existing loader, for example for a record that was detached during
                // its first load and is now attached again.
                pageInfo.loader.StartLoad(() =>
                {
                    if (pageInfo.isCached == false)
                    {
                        onFinish();
                    }
                });
            }
            else
            {
                pageInfo.loader = new ResLoader();
                //优先加载资源，然后生成panel
                PrepareResource(pageInfo, panelName);
                // Static resources are added before the prefab path, and all of them are queued
                // before StartLoad.
                PrepareStaticResource(pageInfo);
                pageInfo.loader.AddRes(pageInfo.data.fullPath);
            
                pageInfo.loader.tag = "UIPanelActive";
                pageInfo.loader.tryLoadSync = trySync;
                pageInfo.loader.StartLoad(() =>
                {
                    if (pageInfo.isCached == false)
                    {
                        onFinish();
                    }
                });
            }
        }

        /// <summary>
        /// Creation path for attached pages. Only the new page and its nested pages are opened,
        /// then the canvas data is rebuilt because the panel's hierarchy has grown.
        /// </summary>
        void CreatePage(PageInfo pageInfo)
        {
            var pageList = CreateAllPages(pageInfo);
            if (pageList == null)
                return;

            OpenPageList(pageList);

            RefreshCanvas();
            RefreshCanvasFlag();

            m_OnPanelChanged.Invoke(this);
        }

        /// <summary>
        /// Instantiates a page prefab and registers every nested AbstractPage as its own record. It
        /// returns the new records with the outer page first, or null when the page already exists,
        /// the resource is missing, or the required component is absent.
        /// </summary>
        List<PageInfo> CreateAllPages(PageInfo pageInfo)
        {
            if (pageInfo.page != null)
            {
                Debugger.LogWarning("[UIPanelActive:CreateAllSubPages]page has already created " + pageInfo.id.ToString());
                return null;
            }

            GameObject resObj = TSingleton<ResourceMgr>.S.GetResource(pageInfo.data.fullPath) as GameObject;
            if (resObj == null) 
            {
                Debugger.LogWarning("[UIPanelActive:CreateAllSubPages]can't find resource " + pageInfo.data.fullPath);
                return null;
            }

            // Passing false for worldPositionStays keeps the prefab's local layout under the new
            // root.
            GameObject pageObj = UnityEngine.Object.Instantiate(resObj, pageInfo.root, false);
            pageInfo.page = pageObj.GetComponent<AbstractPage>();
            if (pageInfo.page == null) 
            {
                Debugger.LogWarning("[UIPanelActive:CreateAllSubPages]can't find abstract page component " + pageInfo.data.fullPath);
                return null;
            }
            Helper.SetLayerRecursively(pageInfo.page.transform, pageInfo.root.gameObject.layer);
            UITools.SetGraphicRaycasterState(pageInfo.page.gameObject, m_IsInteractive);

            // The main page must carry an AbstractPanel. Other pages only need an AbstractPage.
            if (m_MainPage == pageInfo) {
                m_Panel = m_MainPage.page as AbstractPanel;
                if (m_Panel == null)  
                {
                    Debugger.LogWarning("[UIPanelActive:CreateAllSubPages]can't find abstract panel component " + pageInfo.data.fullPath);
                    return null;
                }
            }


            pageInfo.page.panelActive = this;
            pageInfo.page.pageUIID = pageInfo.id;
            pageInfo.page.pageID = pageInfo.instanceID;
            pageInfo.page.gameObject.SetActive(true); //激活GameObject触发AbstractPage声明周期函数

            var pageList = new List<PageInfo>();
            pageList.Add(pageInfo);

            //获取内部的AbstractPage节点
            var innerPageList = pageInfo.page.GetComponentsInChildren<AbstractPage>(true);
            // Every AbstractPage under the prefab, including inactive ones, gets its own record,
            // instance id and back-reference. This lets nested pages be found and opened like
            // attached pages.
            for (int i = 0; i < innerPageList.Length; i++)
            {
                var innerPage = innerPageList[i];
                if (innerPage == pageInfo.page) continue;
                // Keyed by the prefab's name, since the instance carries a clone suffix. On a name
                // miss GetInnerPageUIData registers a new entry and looks it up again, so a nested
                // page without data is skipped only if that fails.
                var innerPageData = GetInnerPageUIData(resObj.name, innerPage.name);
                if (innerPageData == null) 
                    continue;
                // Nested records share the outer page's loader and are never loaded themselves.
                // Their root is their current parent, so RefreshParent leaves them in place.
                var innerPageInfo = new PageInfo(innerPageData.uiID);
                innerPageInfo.page = innerPage;
                innerPageInfo.root = innerPage.transform.parent;
                innerPageInfo.isInner = true;
                innerPage.panelActive = this;
                innerPage.pageUIID = innerPageInfo.id;
                innerPage.pageID = innerPageInfo.instanceID;

                pageList.Add(innerPageInfo);
                m_PageList.Add(innerPageInfo);
            }

            // OnCreate runs only after all nested records are registered, so any page can already
            // find its siblings during OnCreate.
            for (int i = 0; i < pageList.Count; i++) 
            {
                ERunner.Run(pageList[i].page.OnCreate);
            }
            return pageList;
        }

        /// <summary>
        /// Opens pages through a FIFO queue. A call made while the queue is draining only appends
        /// the pages it does not already contain. For example, if panel pages A and B are opening
        /// and A's OnOpen attaches C with an immediate load, C opens after B rather than in the
        /// middle of A.
        /// </summary>
        void OpenPageList(List<PageInfo> pageList)
        {
            if (!m_IsOpenning)
            {
				m_IsOpenning = true;
                m_OpenningList.Clear();
                m_OpenningList.AddRange(pageList);
                while (m_OpenningList.Count > 0)
                {
                    var pageInfo = m_OpenningList[0];
                    m_OpenningList.RemoveAt(0);
                    // Each queued open skips its own change event. The callers raise one event
                    // afterwards.
                    OpenPage(pageInfo, false);
                }
                m_IsOpenning = false;
                return;
            }

            for (int i = 0; i < pageList.Count; ++i)
            {
                var pageInfo = pageList[i];
                if (!m_OpenningList.Contains(pageInfo))
                {
                    m_OpenningList.Add(pageList[i]);
                }
            }
        }

        /// <summary>
        /// Opens a single page if it is instantiated, not cached, and visible in the hierarchy. It
        /// reparents the page, runs OnVisibleChanged and OnOpen, runs and clears the one-time
        /// onOpened callback, and reports to the kernel.
        /// </summary>
        void OpenPage(PageInfo pageInfo, bool noticeChanged = true)
        {
            if (pageInfo.page == null)
            {
                Debugger.LogWarning("[UIPanelActive:OpenPage]page is null " + pageInfo.id.ToString());
                return;
            }
            if (pageInfo.isCached)
            {
                return;
            }

            // Reparenting runs first so the activeInHierarchy check below looks at the page's
            // final parent.
            RefreshParent(pageInfo);
            if (!pageInfo.page.gameObject.activeInHierarchy)
            {
                //页面当前正被隐藏，就此打住
                return;
            }
            pageInfo.page.gameObject.SetActive(true);
            pageInfo.isOpened = true;
            pageInfo.page.OnVisibleChanged(true);
            ERunner.Run(pageInfo.page.OnOpen, pageInfo.openArgs);

            // The callback is cleared before it runs, so it fires only once per attach even if the
            // page reopens later.
            if (pageInfo.onOpened != null)
            {
                var fun = pageInfo.onOpened;
                pageInfo.onOpened = null;
                ERunner.Run(fun, pageInfo.page);
            }
            if (noticeChanged) 
            {
                m_OnPanelChanged.Invoke(this);
            }

            // The first flag is true when this UIID has not been opened since the last Close. For
            // example, two copies of the same page report true, then false.
            bool first = true;
            if (!m_OpenedPageSet.Contains(pageInfo.id)) 
            {
                m_OpenedPageSet.Add(pageInfo.id);
            }
            else 
            {
                first = false;
            }
            
            m_Kernel.CommandDynamic(CommandID.OnPageOpen, VarList.AllocAutoVarList() < (int)pageInfo.id < first);
        }

        /// <summary>
        /// OnVisibleChanged(false) runs for every instantiated page. Commands and timers are
        /// cleared, OnClose runs and OnPageClose is sent only when the page was open, so repeated
        /// closes run those steps once.
        /// </summary>
        void ClosePage(PageInfo pageInfo)
        {
            if (pageInfo.page != null)
            {
                pageInfo.page.OnVisibleChanged(false);
                if (pageInfo.isOpened) 
                {
                    pageInfo.page.ClearDynamicCommand();
                    pageInfo.page.ClearTimer();
                    pageInfo.isOpened = false;
                    ERunner.Run(pageInfo.page.OnClose);
                    m_Kernel.CommandDynamic(CommandID.OnPageClose, VarList.AllocAutoVarList() < (int)pageInfo.id);
                }
            }
        }

        /// <summary>
        /// The visible state is expressed through the object layer: 5 when visible and 10 when
        /// hidden, applied to the whole panel hierarchy.
        /// </summary>
        void RefreshPanelVisible()
        {
            if (m_Panel == null) return;
            int layer = m_IsVisible?
                5 : 10;
            Helper.SetLayerRecursively(m_Panel.transform, layer);
            NotifyVisibleChangedEvent();
        }

        /// <summary>
        /// Every record with an instance is told, including cached and closed pages.
        /// </summary>
        void NotifyVisibleChangedEvent() 
        {
            for (int i = 0; i < m_PageList.Count; i++) 
            {
                var pageInfo = m_PageList[i];
                if (pageInfo != null && pageInfo.page != null) {
                    pageInfo.page.OnVisibleChanged(m_IsVisible);
                }
            }
        }

        void RefreshPanelInteractive()
        {
            if (m_Panel == null) return;
            UITools.SetGraphicRaycasterState(m_Panel.gameObject, m_IsInteractive);
        }

        PageInfo FindPage(UIID id)
        {
            for (int i = 0; i < m_PageList.Count; ++i)
            {
                if (m_PageList[i].id == id)
                    return m_PageList[i];
            }
            return null;
        }

        PageInfo FindPage(int instanceID)
        {
            for (int i = 0; i < m_PageList.Count; ++i)
            {
                if (m_PageList[i].instanceID == instanceID)
                    return m_PageList[i];
            }
            return null;
        }

        PageInfo FindPage(AbstractPage page)
        {
            for (int i = 0; i < m_PageList.Count; ++i)
            {
                if (m_PageList[i].page == page)
                    return m_PageList[i];
            }
            return null;
        }

        /// <summary>
        /// Prefers reuse. Any cached record with this UIID is returned. A live record is returned
        /// only when both the request and the record are singleton. Otherwise null, so a
        /// non-singleton attach of an already live page creates a second copy with its own instance
        /// id.
        /// </summary>
        PageInfo FindPageForAttach(UIID id, bool isSingleton)
        {
            for (int i = 0; i < m_PageList.Count; ++i)
            {
                if (m_PageList[i].id == id)
                {
                    if (m_PageList[i].isCached)
                        return m_PageList[i];

                    if (isSingleton && m_PageList[i].isSingleton)
                        return m_PageList[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Nested pages are keyed "prefabName:pageName". On a miss, an entry is registered in
        /// UIDataTable under that key and looked up again.
        /// </summary>
        UIData GetInnerPageUIData(string mainPageName, string pageName) 
        {
            string str = string.Format("{0}:{1}",mainPageName,pageName);
            UIData data = UIDataTable.GetByName(str);
            if (data != null) return data;
            UIDataTable.AddInnerPageData(str);
            return UIDataTable.GetByName(str);
        }

        /// <summary>
        /// Reparents only when the parent differs. When it does, the layer of the new root and the
        /// current interactive state are reapplied to the moved page.
        /// </summary>
        void RefreshParent(PageInfo pageInfo)
        {
            if (pageInfo.page != null && pageInfo.root != pageInfo.page.transform.parent)
            {
                pageInfo.page.transform.SetParent(pageInfo.root, false);
                Helper.SetLayerRecursively(pageInfo.page.transform, pageInfo.root.gameObject.layer);
                UITools.SetGraphicRaycasterState(pageInfo.page.gameObject, m_IsInteractive);
            }
        }

        /// <summary>
        /// Per-page state record. isCached marks a detached but reusable page, and isSingleton
        /// starts true unless table data says otherwise.
        /// </summary>
        class PageInfo
        {
            public UIID             id;
            public int              instanceID;
            public UIData           data;
            public AbstractPage     page;
            public ResLoader        loader;
            public Transform        root;
            public bool             isOpened;
            public object[]         openArgs;
            public Run<AbstractPage> onOpened;
            public bool             isCached;
            public bool             isInner;
            public bool             isSingleton = true;

            public PageInfo(UIID id)
            {
                this.id = id;
                // Every record takes the next process-wide serial, nested pages included, so
                // instance ids are unique across all panels.
                instanceID = ++m_SerialID;
                data = UIDataTable.Get(id);
                if (data != null)
                {
                    isSingleton = data.isSingleton;
                }
            }
        }

    }



	/// <summary>
	/// UI元件类型
	/// </summary>
    
    public class AbstractPage : AbstractUIElement
    {
        /// <summary>
        /// Scratch list reused by SendViewEvent to avoid allocating on each call.
        /// </summary>
        private static List<AbstractPage> s_TempPageList = new List<AbstractPage>();


        [SerializeField]
        private SpritesData[] m_SpritesData;

        [SerializeField]
        private string m_LoadPrepareRes;   // 聚合加载资源

        [SerializeField]
        private bool m_IsLoadSync = false;   // 是否为同步加载 【在inspector面板中勾选】
        
        protected UIPanelActive m_PanelActive;
        protected AbstractPage  m_ParentPage;
        protected UIModule m_UIModule; 


        public SpritesData[] spritesData
        {
            get { return m_SpritesData; }
        }


        public string loadPrepareRes
        {
            get { return m_LoadPrepareRes; }
        }

        public bool isLoadSync 
        {
            get 
            {
                return m_IsLoadSync; 
            }
        }

        /// <summary>
        /// The setter expects a non-null UIPanelActive. It links the page to the panel component as
        /// its parent, or to none for the panel itself, and fetches the UI module from the kernel.
        /// </summary>
        public UIPanelActive panelActive
        {
            get { return m_PanelActive; }
            set {
                m_PanelActive = value;
                // When the panel page is assigned during its own creation, the panel is itself, so
                // the parent is reset to null.
                m_ParentPage = m_PanelActive.panel;
                if (m_ParentPage == this)
                {
                    m_ParentPage = null;
                }
                m_UIModule = m_Kernel.GetModule<UIModule>();
            }
        }

        public UIID uiID
        {
            get { return m_PanelActive.id; }
        }

        public int panelID
        {
            get { return m_PanelActive.instanceID; }
        }

        public UIID  pageUIID
        {
            get; set;
        }

        public int pageID
        {
            get; set;
        }

        public bool hasOpened
        {
            get {
                return m_PanelActive.IsPageOpened(pageID);
            }
        }

		/// <summary>
		/// The default closes by detaching this page, which keeps it cached for reuse. UpdateActive
		/// calls this for a main page whose object went inactive.
		/// </summary>
		public virtual void CloseSelf()
        {
            if (m_PanelActive != null) 
            {
                m_PanelActive.DettachPageWithInstanceID(pageID);
            }
        }

        /// <summary>
        /// Asks the UI module to close the whole panel by its instance id, then resets the
        /// animation flag.
        /// </summary>
        public void CloseSelfPanel()
        {
            m_UIModule.ClosePanelByPanelID(panelID);
            OnPageCloseAnim();
        }

        /// <summary>
        /// Asynchronous attach with no arguments. Returns 0 when the page has no owning panel.
        /// </summary>
        public int AttachPage(UIID pageUIID, Transform parent, Run<AbstractPage> listener = null, bool singleton = true)
        {
            if (m_PanelActive != null)
            {
                return m_PanelActive.AttachPage(pageUIID, parent, listener, singleton, false, null);
            }
            return 0;
        }

        public int AttachPage(UIID pageUIID, Transform parent, Run<AbstractPage> listener, bool singleton, params object[] args)
        {
            if (m_PanelActive != null)
            {
                return m_PanelActive.AttachPage(pageUIID, parent, listener, singleton, false, args);
            }
            return 0;
        }

        /// <summary>
        /// Same as AttachPage but passes true as the load flag of UIPanelActive.AttachPage.
        /// </summary>
        public int AttachSynPage(UIID pageUIID, Transform parent, Run<AbstractPage> listener, bool singleton, params object[] args)
        {
            if (m_PanelActive != null) 
            {
                return m_PanelActive.AttachPage(pageUIID, parent, listener, singleton, true, args);
            }
            return 0;
        }

        public void DettachPage(UIID pageUIID)
        {
            if (m_PanelActive != null)
            {
                m_PanelActive.DettachPage(pageUIID);
            }
        }

        public void DettachPage(int pageID)
        {
            if (m_PanelActive != null)
            {
                m_PanelActive.DettachPageWithInstanceID(pageID);
            }
        }

        public bool IsPageAttached(UIID pageUIID)
        {
            if (m_PanelActive != null)
            {
                return m_PanelActive.IsPageAttached(pageUIID);
            }
            return false;
        }

        public bool IsPageOpened(UIID pageUIID)
        {
            if (m_PanelActive != null) 
            {
                return m_PanelActive.IsPageOpened(pageUIID);
            }
            return false;
        }

        public AbstractPage FindPage(UIID uiid, out bool isOpened)
        {
            isOpened = false;
            if (m_PanelActive != null) 
            {
                return m_PanelActive.FindPage(uiid, out isOpened);
            }
            return null;
        }

        public T FindPage<T>(bool includeCached = false) where T : AbstractPage
        {
            if (m_PanelActive != null) 
            {
                return m_PanelActive.FindPage<T>(includeCached);
            }
            return default(T);
        }

        public void OpenDependPanel(UIID uiID, Run<AbstractPanel> callBack, params object[] args) 
        {
            m_UIModule.OpenDependPanel(panelID, uiID, callBack, args);
        }

        public void OpenDependPanel(UIID uiID,  params object[] args)
        {
            m_UIModule.OpenDependPanel(panelID, uiID, null, args);
        }

        public void CloseMasterPanel()
        {
            int masterPanelID = FireEngine.TLogicModule<UIModule>.S.FindMasterPanel(panelID, true);
            FireEngine.TLogicModule<UIModule>.S.ClosePanelByPanelID(masterPanelID);
        }

        /// <summary>
        /// Broadcasts to every attached, instantiated page of this panel, including the sender. The
        /// key is converted through IConvertible, so enums and other integral types map to their
        /// int value.
        /// </summary>
        public void SendViewEvent <T>(T key, params object[] args) where T : IConvertible
        {
            int ikey = key.ToInt32(null);
            m_PanelActive.GetPageList(s_TempPageList);
            for (int i = 0; i < s_TempPageList.Count; i++) 
            {
                if (s_TempPageList[i] != null) {
                    s_TempPageList[i].OnViewEvent(ikey, args);
                }
            }
            // The shared list is cleared so it holds no page references between calls.
            s_TempPageList.Clear();
        }

        /// <summary>
        /// Runs the whole panel's active-state sync and timer tick, not just this page's.
        /// </summary>
        public void UpdateActive()
        {
            if (m_PanelActive != null)
                m_PanelActive.UpdateActive();
        }


        bool m_IsAnimPlayed = false;

        protected void OnPageCloseAnim()
        {
            OnResetAnim();
        }

        protected void OnResetAnim()
        {
            m_IsAnimPlayed = false;
        }
    }

}
