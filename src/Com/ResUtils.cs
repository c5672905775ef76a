/*
 * Static pools for reusable string lists, BaseRes lists and each concrete loader type, each with
 * an active counter that rises on Get and falls on Release. The list pools work as stacks: Get
 * pops the most recently released list and clears it, or allocates a new one when the pool is
 * empty. The loader pools delegate to ObjectPool, and ReleaseBaseRes picks the matching pool from
 * the object's runtime type. The counters are only updated here; nothing in this class reads them.
 */
using System.Collections.Generic;
using FireEngine;

namespace Com
{
    public static class ResUtils
    {
        static int s_ListStrActiveCount = 0;
        static List<List<string>> s_ListStrPool = new List<List<string>>();
        public static List<string> GetListStr()
        {
            s_ListStrActiveCount++;
            if(s_ListStrPool.Count == 0)
            {
                return new List<string>();
            }

            List<string> ret = s_ListStrPool[s_ListStrPool.Count - 1];
            s_ListStrPool.RemoveAt(s_ListStrPool.Count - 1);
            ret.Clear();
            return ret;
        }

        /// <summary>
        /// Releasing a list that is already in the pool is ignored, so a double release neither
        /// adds a duplicate nor skews the counter; the check is a linear scan of the pool.
        /// </summary>
        public static void ReleaseListStr(List<string> list)
        {
            if(s_ListStrPool.Contains(list))
            {
                return;
            }

            s_ListStrActiveCount--;
            list.Clear();
            s_ListStrPool.Add(list);
        }

        static int s_ListBaseResActiveCount = 0;
        /// <summary>
        /// Pre-sized for 4096 pooled lists; it grows past that if more are released.
        /// </summary>
        static List<List<BaseRes>> s_ListBaseResPool = new List<List<BaseRes>>(4096);
        public static List<BaseRes> GetListBaseRes()
        {
            s_ListBaseResActiveCount++;
            if (s_ListBaseResPool.Count == 0)
            {
                return new List<BaseRes>();
            }

            List<BaseRes> ret = s_ListBaseResPool[s_ListBaseResPool.Count - 1];
            s_ListBaseResPool.RemoveAt(s_ListBaseResPool.Count - 1);
            ret.Clear();
            return ret;
        }

        /// <summary>
        /// Same duplicate guard as ReleaseListStr; BaseRes.Reset2Cache returns dependency lists
        /// through this method.
        /// </summary>
        public static void ReleaseListBaseRes(List<BaseRes> list)
        {
            if (s_ListBaseResPool.Contains(list))
            {
                return;
            }

            s_ListBaseResActiveCount--;
            list.Clear();
            s_ListBaseResPool.Add(list);
        }

        static int s_AssetBundleResActiveCount = 0;
        static ObjectPool<AssetBundleRes> s_AssetBundleResPool = new ObjectPool<AssetBundleRes>(2048);
        public static AssetBundleRes GetAssetBundleRes()
        {
            s_AssetBundleResActiveCount++;
            return s_AssetBundleResPool.Get();
        }

        /// <summary>
        /// Unlike the list pools, there is no duplicate check here, and the counter drops on every
        /// call.
        /// </summary>
        public static void ReleaseAssetBundleRes(AssetBundleRes res)
        {
            s_AssetBundleResActiveCount--;
            s_AssetBundleResPool.Release(res);
        }

        static int s_ABAssetResActiveCount = 0;
        static ObjectPool<ABAssetRes> s_ABAssetResPool = new ObjectPool<ABAssetRes>(4096);
        public static ABAssetRes GetABAssetRes()
        {
            s_ABAssetResActiveCount++;
            return s_ABAssetResPool.Get();
        }

        public static void ReleaseABAssetRes(ABAssetRes res)
        {
            s_ABAssetResActiveCount--;
            s_ABAssetResPool.Release(res);
        }

        static int s_ResourceResActiveCount = 0;
        static ObjectPool<ResourceRes> s_ResourceResPool = new ObjectPool<ResourceRes>(1024);
        public static ResourceRes GetResourceRes()
        {
            s_ResourceResActiveCount++;
            return s_ResourceResPool.Get();
        }

        public static void ReleaseResourceRes(ResourceRes res)
        {
            s_ResourceResActiveCount--;
            s_ResourceResPool.Release(res);
        }

        static int s_NetImageResActiveCount = 0;
        static ObjectPool<NetImageRes> s_NetImageResPool = new ObjectPool<NetImageRes>(1024);
        public static NetImageRes GetNetImageRes()
        {
            s_NetImageResActiveCount++;
            return s_NetImageResPool.Get();
        }

        public static void ReleaseNetImageRes(NetImageRes res)
        {
            s_NetImageResActiveCount--;
            s_NetImageResPool.Release(res);
        }
        /// <summary>
        /// A BaseRes of any other type goes back to no pool, and no counter changes.
        /// </summary>
        public static void ReleaseBaseRes(BaseRes res)
        {
            if (res is AssetBundleRes assetBundleRes)
            {
                ReleaseAssetBundleRes(assetBundleRes);
            }
            else if (res is ABAssetRes abAssetRes)
            {
                ReleaseABAssetRes(abAssetRes);
            }
            else if (res is ResourceRes resourceRes)
            {
                ReleaseResourceRes(resourceRes);
            }
            else if (res is NetImageRes netImageRes)
            {
                ReleaseNetImageRes(netImageRes);
            }
        }
    }
}
