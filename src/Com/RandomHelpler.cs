/*
 * Produces pseudo-random ints and floats from one static seed that each draw advances with a
 * linear congruential step. The seeded overloads and AppointSeed/Restore swap that seed out and
 * put it back, so a fixed seed gives a repeatable result. The Shuffle methods swap list elements
 * in place using these draws.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using Object = UnityEngine.Object;


namespace Com
{

    public class RandomHelpler
    {

        public static int seed = 31;
        private static int m_CacheSeed = 0;
        public static readonly float precisionFactor = 1.5259022e-05f;

        public static int Range(int min, int max)
        {
            // Integer overflow wraps in the default unchecked context, so the seed cycles through
            // int values. For example, seed 31 becomes 9165414; XOR with that value shifted right
            // by 15 gives 9165681, so Range(0, 10) returns 1.
            seed = 214013 * seed + 2531011;
            if (max > min)
                return (((seed ^ (seed >> 15)) % (max - min)) + min);
            return min;
        }

        public static float Range(float min, float max)
        {
            seed = 214013 * seed + 2531011;
            // The top 16 bits give 0 to 65535, and 65535 times precisionFactor is about 1, so the
            // result spans min to about max; with seed 31 the bits are 139, so Range(0f, 1f) is
            // about 0.0021.
            if (max > min)
                return min + (UInt16)(seed >> 16) * precisionFactor * (max - min);
            return min;
        }

        public static int Range(int min, int max, int newSeed)
        {
            // Draws once from newSeed and then puts the global seed back, so the shared sequence
            // is not advanced.
            int tmp = seed;
            seed = newSeed;
            int ret = Range(min, max);
            seed = tmp;
            return ret;
        }

        public static float Range(float min, float max, int newSeed)
        {
            int tmp = seed;
            seed = newSeed;
            float ret = Range(min, max);
            seed = tmp;
            return ret;
        }

        /// <summary>
        /// 临时设置种子
        /// </summary>
        public static void AppointSeed(int seed)
        {
            // Only one value is saved: a second AppointSeed before Restore overwrites it, and
            // Restore then returns to the seed from the second call.
            m_CacheSeed = RandomHelpler.seed;
            RandomHelpler.seed = seed;
        }
        /// <summary>
        /// 恢复种子
        /// </summary>
        public static void Restore()
        {
            seed = m_CacheSeed;
        }

        /// <summary>
        /// 洗牌函数
        /// </summary>
        public static IList<T> Shuffle<T>(IList<T> list)
        {
            int index;
            T tmp;
            for (int i = 0; i < list.Count; i++)
            {
                // Range excludes max, so index lies in 0 to Count-1-i, the slot being filled
                // included.
                index = Range(0, list.Count - i);
                tmp = list[index];
                list[index] = list[list.Count - 1 - i];
                list[list.Count - 1 - i] = tmp;
            }
            return list;
        }

        /// <summary>
        /// 洗牌函数
        /// </summary>
        public static IList<T> Shuffle<T>(IList<T> list, int newSeed)
        {
            int index;
            T tmp;
            // The draws follow on from newSeed, so a given seed and length always give the same
            // order, and the global seed is put back afterwards.
            int cacheSeed = seed;
            seed = newSeed;
            for (int i = 0; i < list.Count; i++)
            {
                // Swaps forward from i, choosing among positions i to Count-1, so each slot is
                // final once it has been passed.
                index = Range(i, list.Count);
                tmp = list[index];
                list[index] = list[i];
                list[i] = tmp;
            }
            seed = cacheSeed;
            return list;
        }
    }
}
