/*
 * Shared lifecycle for the pooled resource loaders. Init records name, type and dependencies and
 * takes a reference on each dependency; Start runs the subclass OnStart once; Update keeps calling
 * OnUpdate until the subclass calls SetFinish; DestorySelf runs OnDestroy once and drops the
 * dependency references. SetFinish calls each queued listener with the full name and then records
 * the memory cost. Reset2Cache wipes all state so the object can be reused. Exceptions thrown by
 * the subclass hooks are logged rather than rethrown, so one failing resource does not stop the
 * caller's update loop.
 */
using System.Collections.Generic;
using System;
using FireEngine;
using UnityEngine;

namespace Com
{
    public class BaseRes : ICacheAble
    {
        /// <summary>
        /// Listeners waiting for completion; they are cleared after running in SetFinish, and on
        /// reset.
        /// </summary>
        private List<Run<string>> m_FinishCallBacks = new List<Run<string>>();

        string m_Tag = string.Empty;

        protected string m_FullName = string.Empty;
        protected ResType m_ResType = ResType.Invalid;

        /// <summary>
        /// Number of holders of this resource, including dependants that took a reference in Init;
        /// DecreaseRef never lets it go below zero.
        /// </summary>
        int m_RefCount = 0;
        int m_MemoryCost = 0;

        bool m_IsFinished = false;
        bool m_IsDestoryed = false;

        float m_CreateTime = 0.0f;
        /// <summary>
        /// Time.time of the last IncreaseRef or DecreaseRef; unActiveTime is measured from it.
        /// </summary>
        float m_LastUseTime = 0.0f;

        float m_StartTime = 0.0f;

        protected IKernel m_Kernel;

        protected List<BaseRes> m_DependResList;

        public string fullName
        {
            get
            {
                return m_FullName;
            }
        }

        public ResType resType
        {
            get
            {
                return m_ResType;
            }
        }

        public bool isUnused
        {
            get
            {
                return m_RefCount <= 0;
            }
        }

        public bool isFinish
        {
            get
            {
                return m_IsFinished;
            }
        }

        public int memoryCost
        {
            get
            {
                return m_MemoryCost;
            }
        }

        /// <summary>
        /// True when there is no dependency list; otherwise true only once every dependency has
        /// reached SetFinish, including dependencies whose load failed.
        /// </summary>
        public bool isAllDependResLoaded
        {
            get
            {
                if(m_DependResList != null)
                {
                    for(int i = 0; i < m_DependResList.Count; i ++)
                    {
                        if(!m_DependResList[i].isFinish)
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
        }

        public List<BaseRes> dependResList
        {
            get
            {
                return m_DependResList;
            }
        }

        public float createTime
        {
            get
            {
                return m_CreateTime;
            }
        }

        public int refCount
        {
            get
            {
                return m_RefCount;
            }
        }

        public bool autoRelease { get; set; }

        /// <summary>
        /// Seconds since the reference count last changed; for example, a last DecreaseRef at t=20
        /// read at t=65 gives 45.
        /// </summary>
        public float unActiveTime
        {
            get
            {
                return Time.time - m_LastUseTime;
            }
        }

        public virtual bool isNetRes
        {
            get
            {
                return false;
            }
        }

        public virtual bool isABLoading
        {
            get
            {
                return false;
            }
        }

        public string tag
        {
            get
            {
                return m_Tag;
            }
            set
            {
                m_Tag = value;
            }
        }

        public bool cacheFlag { get; set; }

        /// <summary>
        /// Hands the dependency list back to the ResUtils list pool, whether it came from
        /// GetListBaseRes or from the caller of Init. Dependency references are not dropped here;
        /// DestorySelf does that.
        /// </summary>
        public virtual void Reset2Cache()
        {
            m_RefCount = 0;
            m_MemoryCost = 0;
            m_IsFinished = false;
            m_IsDestoryed = false;

            m_CreateTime = 0;
            m_LastUseTime = 0;
            m_StartTime = 0;

            m_FinishCallBacks.Clear();
            m_Tag = string.Empty;

            m_Kernel = null;
            m_FullName = string.Empty;
            m_ResType = ResType.Invalid;

            if(m_DependResList != null)
            {
                ResUtils.ReleaseListBaseRes(m_DependResList);
                m_DependResList = null;
            }
            autoRelease = false;
        }

        /// <summary>
        /// Ignored once the resource is finished or destroyed. m_StartTime is taken before OnStart
        /// so that the duration of a synchronous load appears in the finish log cost.
        /// </summary>
        public void Start(bool tryLoadSync = false)
        {
            if (m_IsFinished || m_IsDestoryed)
            {
                return;
            }

            try
            {
                m_StartTime = Time.time;
                OnStart(tryLoadSync);

                if(ResLogger.S.enable)
                {
                    ResLogger.S.Add(string.Format("Start Res {0} createTime:{1} refCount:{2} unActiveTime:{3}",
                        m_FullName, m_CreateTime, m_RefCount, unActiveTime));
                }
	        }
	        catch (Exception e) 
	 	    {
                Debugger.LogException(e);
	        }
        }

        /// <summary>
        /// Called repeatedly by the owner; it stops reaching OnUpdate once SetFinish or DestorySelf
        /// has run.
        /// </summary>
        public void Update()
        {
            if (m_IsFinished || m_IsDestoryed)
            {
                return;
            }

            try
            {
                OnUpdate();
            }
            catch (Exception e)
            {
                Debugger.LogException(e);
            }
        }

        /// <summary>
        /// The flag is set first, so a second call, or a call after OnDestroy has thrown, does not
        /// decrement the dependency references twice.
        /// </summary>
        public void DestorySelf()
        {
            if (m_IsDestoryed)
            {
                return;
            }

            m_IsDestoryed = true;
            if(m_DependResList != null)
            {
                for(int i = 0; i < m_DependResList.Count; i ++)
                {
                    m_DependResList[i].DecreaseRef();
                }
            }

            try
            {
                OnDestroy();
                if(ResLogger.S.enable)
                {
                    ResLogger.S.Add(string.Format("Destory Res {0} time:{1}",
                        m_FullName, Time.time));
                }
            }
            catch (Exception e)
            {
                Debugger.LogException(e);
            }
        }

        public void IncreaseRef()
        {
            m_RefCount++;
            m_LastUseTime = Time.time;
        }

        public void DecreaseRef()
        {
            m_LastUseTime = Time.time;
            if(m_RefCount > 0)
            {
                m_RefCount--;
            }
        }

        /// <summary>
        /// A listener added after completion is dropped and never called, so callers need to check
        /// isFinish first. The same delegate can be added twice and will then run twice.
        /// </summary>
        public void AddResLoadFinishListener(Run<string> callBack)
        {
            if(callBack == null)
            {
                return;
            }
            if(!m_IsFinished)
            {
                m_FinishCallBacks.Add(callBack);
            }
        }

        public void RemoveResLoadFinishListener(Run<string> callBack)
        {
            if (callBack == null)
            {
                return;
            }

            m_FinishCallBacks.Remove(callBack);
        }

        public override string ToString()
        {
            return string.Format("Name:{0} Ref:{1}", m_FullName, m_RefCount);
        }

        /// <summary>
        /// The list becomes owned by this resource, and each entry gets a reference. For example, a
        /// bundle listed as a dependency of three ABAssetRes objects gains a refCount of 3 from
        /// them.
        /// </summary>
        protected void Init(IKernel kernel, string fullName, List<BaseRes> dependResList = null)
        {
            m_Kernel = kernel;
            m_FullName = fullName;
            m_ResType = ResPath.GetResType(m_FullName);
            m_DependResList = dependResList;
            if(m_DependResList != null)
            {
                for(int i = 0; i < m_DependResList.Count; i ++)
                {
                    m_DependResList[i].IncreaseRef();
                }
            }
            m_CreateTime = Time.time;
        }

        /// <summary>
        /// Single-dependency variant: a pooled list is taken only when a dependency is given;
        /// otherwise the list stays null.
        /// </summary>
        protected void Init(IKernel kernel, string fullName, BaseRes dependRes)
        {
            m_Kernel = kernel;
            m_FullName = fullName;
            m_ResType = ResPath.GetResType(m_FullName);

            if(dependRes != null)
            {
                m_DependResList = ResUtils.GetListBaseRes();
                m_DependResList.Add(dependRes);
                dependRes.IncreaseRef();
            }
            m_CreateTime = Time.time;
        }

        protected virtual void OnStart(bool tryLoadSync)
        {
        }

        protected virtual void OnUpdate()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        protected virtual int OnCollectMemoryCost()
        {
            return 0;
        }

        /// <summary>
        /// The finished flag is set before the listeners run, so listeners added during the
        /// callbacks are dropped. memoryCost is collected only afterwards, so a callback still sees
        /// the previous value.
        /// </summary>
        protected void SetFinish()
        {
            m_IsFinished = true;
            if(ResLogger.S.enable)
            {
                ResLogger.S.Add(string.Format("Finish Res {0} cost:{1} time:{2}", m_FullName, Time.time - m_StartTime, Time.time));
                ResLogger.S.AddCost(m_FullName, Time.time - m_StartTime);
            }

            for (int i = 0; i < m_FinishCallBacks.Count; i++)
            {
                ERunner.Run(m_FinishCallBacks[i], m_FullName);
            }

            m_FinishCallBacks.Clear();
            m_MemoryCost = OnCollectMemoryCost();
        }
    }
}
