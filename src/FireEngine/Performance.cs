/*
 * Keeps static call statistics for delegates. RegistFunc names a delegate after its target and
 * method and gives each distinct name a stable index in a list capped at 10000 entries. SetRunned
 * adds one call and a cost at that index. Dump writes entries by call count, and also by cost when
 * statisticalDeeply is on.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FireEngine {
    internal class Performance {
        private class PerfFuncData {
            public long totalCost = 0;
            public int times = 0;
            public string name = string.Empty;
        }
        static Dictionary<object, string> m_FuncNameDict = new Dictionary<object, string>();
        static Dictionary<string, int> m_FuncIndexDict = new Dictionary<string, int>();
        static RapidList<PerfFuncData> m_PerfFuncList = new RapidList<PerfFuncData>();
        public static bool statisticalDeeply { get; set; }

        /// <summary>
        /// Non-delegates get -1, which SetRunned ignores.
        /// </summary>
        public static int RegistFunc(object func) {
            if (!(func is System.Delegate)) {
                return -1;
            }
            string funcName;
            if (!m_FuncNameDict.TryGetValue(func, out funcName)) {
                var funcDelegate = func as System.Delegate;
                // A null target formats as empty, so static methods get names like ":Void Foo()".
                // Delegates sharing target and method share one index, and their counts combine.
                funcName = string.Format("{0}:{1}", funcDelegate.Target, funcDelegate.Method);
            }
            return RegistFunc(funcName);
        }

        public static int RegistFunc(string funcName) {
            int perfIndex;
            if (m_FuncIndexDict.TryGetValue(funcName, out perfIndex)) {
                return perfIndex;
            }
            // Once 10000 names exist, new ones get -1 and are not tracked.
            if (m_PerfFuncList.count >= 10000) {
                return -1;
            }
            perfIndex = m_PerfFuncList.count;
            var newPerfData = new PerfFuncData();
            newPerfData.name = funcName;
            m_PerfFuncList.Add(newPerfData);
            m_FuncIndexDict.Add(funcName, perfIndex);
            return perfIndex;
        }

        public static void SetRunned(int perfIndex, long costTime) {
            // Out-of-range indexes, including -1, are silently ignored.
            if (perfIndex < 0 || perfIndex >= m_PerfFuncList.count) {
                return;
            }
            var data = m_PerfFuncList[perfIndex];
            data.times++;
            data.totalCost += costTime;
        }

        public static void Dump(VarList result) {
            // Sorting a copy keeps the index order that registered callers rely on.
            List<PerfFuncData> temp = new List<PerfFuncData>();
            for (int i = 0; i < m_PerfFuncList.count; ++i) {
                temp.Add(m_PerfFuncList[i]);
            }

            result = result < "---------------------Performance Sorted By Call Times " < "Begin--------------------------";
            temp.Sort(CompareTimes);
            for (int i = 0; i < temp.Count; ++i) {
                var data = temp[i];
                // The list is descending by count, so the first zero means all the rest are zero.
                if (data.times <= 0) {
                    break;
                }
                // Costs are in 100-ns ticks; dividing by 10000 gives whole milliseconds, so 25000
                // ticks prints as 2ms.
                result = result < string.Format("callCount:{0} costTime:{1}ms ", data.times, data.totalCost / 10000) < string.Format("({0})", data.name);
            }
            result = result < "---------------------Performance Sorted By Call Times " < "End----------------------------\n\n";

            if (statisticalDeeply) {
                result = result < "---------------------Performance Sorted By Cost Time " < "Begin--------------------------";
                temp.Sort(CompareCost);
                for (int i = 0; i < temp.Count; ++i) {
                    var data = temp[i];
                    if (data.times <= 0) {
                        break;
                    }
                    result = result < string.Format("costTime:{0}ms callCount:{1} ", data.totalCost / 10000, data.times) < string.Format("({0})", data.name);
                }
                result = result < "---------------------Performance Sorted By Cost Time " < "End----------------------------";
            }
        }

        static int CompareTimes(PerfFuncData left, PerfFuncData right) {
            // Negating the comparison sorts in descending order.
            return -left.times.CompareTo(right.times);
        }

        static int CompareCost(PerfFuncData left, PerfFuncData right) {
            return -left.totalCost.CompareTo(right.totalCost);
        }
    }
}
