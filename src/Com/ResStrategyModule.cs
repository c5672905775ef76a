/*
 * Holds per-type settings in arrays indexed by ResType: a load priority number, a hold time before
 * release, an unload-at-once flag, and a flag that lets a bundle of that type start past the
 * general loading cap. ResLoadMgr asks it where to insert new waiting entries and whether a bundle
 * may bypass the cap, and has it flag unused loaded entries for the release sweep.
 */
using UnityEngine;
using FireEngine;

namespace Com
{
    /// <summary>
    /// 资源策略模块，用来计算资源的加载时机，释放时机等.
    /// </summary>
    public class ResStrategyModule : ILogicModule
    {
        #region override

        protected override void OnInit()
        {
            // Types not listed keep priority 0, hold time 0 and both flags false; with every hold
            // time at 0, the unActiveTime test in GetFrameReleaseList passes for any non-negative
            // value.
            SetStrategy(ResType.Character, 10, 0, false, false);
            SetStrategy(ResType.CharacterAnim, 10, 0, false, false);
            SetStrategy(ResType.Particle, 50, 0, false, false);
            SetStrategy(ResType.Scene, 100, 0, false, false);
            SetStrategy(ResType.LightMap, 40, 0, false, false);
            SetStrategy(ResType.Texture, 0, 0, false, true);
            SetStrategy(ResType.UI, 0, 0, false, true);
            SetStrategy(ResType.UIAtlas, 0, 0, false, true);
            SetStrategy(ResType.Story, 0, 0, false, true);
            SetStrategy(ResType.Audio, 10, 0, false, false);
            SetStrategy(ResType.Font, 0, 0, false, true);
        }

        protected override void OnReset()
        {
        }

        #endregion
        
        private int[] m_LoadProior = new int[(int)ResType.Max];
		private float[] m_ReleaseHoldTime = new float[(int)ResType.Max];
		private bool[] m_UnloadAtOnce = new bool[(int)ResType.Max];
		private bool[] m_IsIgnoreLoadingMaxCount = new bool[(int)ResType.Max];

		private void SetStrategy(ResType type, int loadPrior, float holdTime, bool unloadAtOnce, bool isIgnoreLoadingMaxCount)
		{				
		    // Invalid and Max are bounds, not real types, and Max would index past the arrays.
		    if (type <= ResType.Invalid || type >= ResType.Max)
		    {
		        // Invalid and Max only mark the ends of the enum, and Max would index past the
		        // arrays.
		        Debugger.LogWarning("[ResStrategyModule:SetStrategy]invalid res type.");
		        return;
		    }
            m_LoadProior[(int)type] = loadPrior;
		    m_ReleaseHoldTime[(int)type] = holdTime;
		    m_UnloadAtOnce[(int)type] = unloadAtOnce;
            m_IsIgnoreLoadingMaxCount[(int)type] = isIgnoreLoadingMaxCount;
		}

        /// <summary>
		/// 是否忽略加载个数限制.
		/// </summary>
	    public bool IsIgnoreLoadingMaxCount(BaseRes res)
	    {
	        return m_IsIgnoreLoadingMaxCount[(int)res.resType];
	    }

		/// <summary>
		/// 获得等待加载的插入位置.
		/// </summary>
		public int GetWaitLoadPos(RapidList<BaseRes> waitingList, BaseRes res)
		{
			// Null input returns 0, the front of the list.
			if (waitingList == null || res == null)
			{
				return 0;
			}
			
            BaseRes[] array = waitingList.buffer;
		    int resPrior = m_LoadProior[(int)res.resType];
		    var length = waitingList.count;
		    // Scanning from the tail returns the slot just after the last entry whose priority
		    // number is not above the new one, which keeps the list ascending and first-come among
		    // equal numbers. Example: priorities [10, 50, 100] and a new 40 stop at 10 and return
		    // 1, giving [10, 40, 50, 100]; a new 0 finds no such entry and returns 0.
		    for (var i = length - 1; i >= 0; i--)
		    {
				if (resPrior >= m_LoadProior[(int)array[i].resType])
				{
				    return i + 1;
				}
            }

			return 0;
		}

		/// <summary>
		/// 获得这一帧需要释放的列表，没有就自行申请个，并且要释放的会置起autoRelease标志
		/// </summary>
		public void GetFrameReleaseList(RapidList<BaseRes> loadedList)
		{
            if (loadedList == null)
            {
                return;
            }
            for (int i = 0; i < loadedList.count; )
            {
                BaseRes res = loadedList[i];
                // Every entry's flag is reset first, so after the pass only entries that are
                // unused right now stay flagged.
                res.autoRelease = false;
                if (!res.isUnused)
                {
                    i++;
                    continue;
                }
                // 立即释放直接加到队列里
                if (m_UnloadAtOnce[(int)res.resType])
                {
					res.autoRelease = true;
                }
                // 超过限定时间释放，记得太久没用过了
                else if (res.unActiveTime >= m_ReleaseHoldTime[(int)res.resType])
                {
					// An entry that is still within its hold time is left unflagged and checked
					// again on the next pass.
					res.autoRelease = true;
                }
                i++;
            }
		}

	    /// <summary>
	    /// 是否是立即释放的物体.
	    /// </summary>
	    public bool NeedUnloadAtOnce(BaseRes res)
	    {
	        // Null and still-used entries report false.
	        if (res == null)
	        {
	            return false;
	        }
	        if (!res.isUnused)
	        {
	            return false;
	        }
	        return m_UnloadAtOnce[(int) res.resType];
	    }
	}
}
