/*
 * Maps strings to int codes and back. The low 26 bits hold the string's masked GetHashCode and the
 * top 6 bits an index into a per-hash list, so up to 64 strings can share one hash. The first
 * string of a hash sits in a temp map under the bare hash; when that hash is generated again the
 * entry moves into a list, so a repeated string keeps its code and a colliding string gets index 1
 * or more. TableMgr wipes both maps at pre-read start and only the temp map after the delay-read.
 */
using System.Collections.Generic;

namespace Com
{
    public static class TableStringDB
    {
        /// <summary>
        /// Index 2 with hash 0xABCD encodes as (2 &lt;&lt; 26) | 0xABCD, that is 0x0800ABCD; GetStr
        /// splits it back with this mask and the shift.
        /// </summary>
        private const int SUB_HASH_MASK = 0x03FFFFFF;
        private const int SUB_INDEX_SHIFT_COUNT = 26;
        private const int SUB_INDEX_COUNT = 64;

        private static Dictionary<int, List<string>> m_Cache = new Dictionary<int, List<string>>();
        /// <summary>
        /// Hash to the first string seen for it, for hashes that have no list in m_Cache yet.
        /// </summary>
        private static Dictionary<int, string> m_TempCache = new Dictionary<int, string>();

        public static void CleanTemp()
        {
            m_TempCache = new Dictionary<int, string>();
        }

        public static void CleanAll()
        {
            m_Cache = new Dictionary<int, List<string>>();
            m_TempCache = new Dictionary<int, string>();

        }

        public static int GenHashCode(string str)
        {
            int hash = str.GetHashCode() & SUB_HASH_MASK;

            // The first string for a hash goes only into the temp map and returns the bare hash,
            // which is index 0. A second call for that hash moves it into a list, and a hash that
            // has a list keeps using it after CleanTemp.
            if (m_TempCache.ContainsKey(hash) || m_Cache.ContainsKey(hash))
            {
                List<string> list = null;
                if (m_Cache.TryGetValue(hash, out list))
                {
                    // A full list returns the bare hash, which GetStr decodes as index 0, the
                    // list's first string.
                    if (list.Count >= SUB_INDEX_COUNT)
                    {
                        Debugger.LogError("TableStringDB GenHashCode error " + str);
                        return hash;
                    }
                }
                else
                {
                    list = new List<string>();
                    list.Add(m_TempCache[hash]);
                    m_Cache[hash] = list;

                    // Hash 0 with index 0 would give code 0, which GetStr rejects. The list
                    // therefore becomes the first string plus null and is searched from 1, so each
                    // string gets index 2 or more.
                    if (0 == hash)
                    {
                        list.Add(null);
                    }
                }

                int startIndex = 0 != hash ? 0 : 1;
                int index = list.IndexOf(str, startIndex);

                if (index < 0)
                {
                    index = list.Count;
                    list.Add(str);
                }
                return index << SUB_INDEX_SHIFT_COUNT | hash;
            }
            else
            {
                m_TempCache[hash] = str;
                return hash;
            }
        }

        /// <summary>
        /// Looks a code up without adding anything. A hash with a list returns the string's code,
        /// or 0 if the string is not in it; otherwise it returns the bare hash, whether or not the
        /// temp map holds this string.
        /// </summary>
        public static int GetHashCode(string str)
        {
            int hash = str.GetHashCode() & SUB_HASH_MASK;

            List<string> list = null;
            if (m_Cache.TryGetValue(hash, out list))
            {
                // Searched from index 1 for hash 0, as GenHashCode does.
                int index = list.IndexOf(str, 0 != hash ? 0 : 1);
                if (-1 == index)
                {
                    return 0;
                }

                return index << SUB_INDEX_SHIFT_COUNT | hash;
            }
            else
            {
                return hash;
            }

        }

        public static string GetStr(int stringHashCode)
        {
            // 0 is never a valid code.
            if (0 == stringHashCode)
            {
                Debugger.LogError("TableStringDB GetStr error " + stringHashCode);
                return string.Empty;
            }

            int hash = stringHashCode & SUB_HASH_MASK;
            // Unsigned shift, so indexes 32 to 63, which set bit 31, stay positive.
            int index = (int)((uint)stringHashCode >> SUB_INDEX_SHIFT_COUNT);

            string ret = string.Empty;
            List<string> list = null;
            if (m_Cache.TryGetValue(hash, out list))
            {
                if (list != null && index < list.Count && index >= 0)
                {
                    return list[index];
                }
                else
                {
                    Debugger.LogError("TableStringDB GetStr error " + stringHashCode);
                }
            }
            else
            {
                // With no list the index bits are ignored and the temp entry for the hash is
                // returned. On a miss TryGetValue sets ret to null, so this path returns null,
                // while a bad list index returns string.Empty.
                if (m_TempCache.TryGetValue(hash, out ret))
                {
                    return ret;
                }
                else
                {
                    Debugger.LogError("TableStringDB GetStr error " + stringHashCode);
                }
            }

            return ret;
        }
    }
}
