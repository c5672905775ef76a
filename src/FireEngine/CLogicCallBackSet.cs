/*
 * Keeps one event's callbacks in a list sorted by priority, which callers read by index while they
 * dispatch. Removal is two-step: RemoveAt only marks an entry and CheckRemove later compacts the
 * list, so indexes stay put during a walk. BeginDispatch and EndDispatch nest as a counter;
 * entries added while it is above zero wait in m_Pending and are inserted when the outermost
 * dispatch ends. Each entry also gets a Performance index when it is added.
 */
using System.Collections.Generic;

namespace FireEngine {
    internal class CLogicCallBackSet {
        struct LogicCallBack {
            public object Func;
            public int prior;
            public bool isRemoving;
            public int perfIndex;
            public bool isForLua;
        }
        List<LogicCallBack> m_List = new List<LogicCallBack>();
        /// <summary>
        /// Set by RemoveAt so that CheckRemove can skip its scan when nothing has been marked.
        /// </summary>
        bool m_NeedRemove = false;
        /// <summary>
        /// While a dispatch runs, new entries wait here so the running loop's indexes hold.
        /// </summary>
        int m_Dispatching = 0;
        /// <summary>
        /// The insert flag is kept with each waiting entry so that the same ordering rule applies
        /// when it is finally inserted.
        /// </summary>
        List<(LogicCallBack callBack, bool insert)> m_Pending = new List<(LogicCallBack, bool)>();

        /// <summary>
        /// Counts entries already marked for removal, because they stay in the list until
        /// CheckRemove.
        /// </summary>
        public int count {
            get { return m_List.Count; }
        }

        /// <summary>
        /// Yields default for an out-of-range index or for an entry that is marked, null or of
        /// another type, so callers skip such slots without indexes shifting.
        /// </summary>
        public T GetFunc<T>(int index) {
            if (index >= 0 && index < m_List.Count) {
                LogicCallBack callBack = m_List[index];
                if (!callBack.isRemoving && callBack.Func != null && callBack.Func is T) {
                    return (T)callBack.Func;
                }
            }
            return default(T);
        }
        /// <summary>
        /// perfIndex stays -1 whenever default is returned.
        /// </summary>
        public T GetFunc<T>(int index, out int perfIndex) {
            perfIndex = -1;
            if (index >= 0 && index < m_List.Count) {
                LogicCallBack callBack = m_List[index];
                if (!callBack.isRemoving && callBack.Func != null && callBack.Func is T) {
                    perfIndex = callBack.perfIndex;
                    return (T)callBack.Func;
                }
            }
            return default(T);
        }
        /// <summary>
        /// The Performance index is registered at once, even when the entry itself has to wait for
        /// the dispatch to end.
        /// </summary>
        public void Add(object func, int prior, bool insert = false, bool isForLua = false) {
            var callBack = new LogicCallBack {
                Func = func,
                prior = prior,
                perfIndex = Performance.RegistFunc(func),
                isForLua = isForLua
            };
            if (m_Dispatching > 0) {
                m_Pending.Add((callBack, insert));
                return;
            }
            Insert(callBack, insert);
        }

        /// <summary>
        /// The list is ascending by prior. With insert false the entry goes after all equal
        /// priorities, and with insert true before them. For priors [0,5,5,9] and a new 5, false
        /// stops at index 3 (the 9) and true stops at index 1.
        /// </summary>
        void Insert(LogicCallBack callBack, bool insert) {
            int prior = callBack.prior;
            for (int i = 0, count = m_List.Count; i < count; i++) {
                if (insert) {
                    if (m_List[i].prior < prior) {
                        continue;
                    }
                }
                else {
                    if (m_List[i].prior <= prior) {
                        continue;
                    }
                }
                m_List.Insert(i, callBack);
                return;
            }
            // Reached on an empty list or when no later slot qualifies, so the entry goes to the
            // end.
            m_List.Add(callBack);
        }

        public void BeginDispatch() {
            m_Dispatching++;
        }

        /// <summary>
        /// Handlers added during the dispatch join the list once the outermost dispatch ends.
        /// </summary>
        public void EndDispatch() {
            // The decrement happens first, so an inner EndDispatch returns here and only the
            // outermost one with waiting entries goes on.
            if (--m_Dispatching > 0 || m_Pending.Count == 0) {
                return;
            }
            // Detaches the batch and leaves m_Pending empty; entries are inserted in the order
            // they were added.
            var pending = m_Pending;
            m_Pending = new List<(LogicCallBack, bool)>();
            for (int i = 0; i < pending.Count; i++) {
                Insert(pending[i].callBack, pending[i].insert);
            }
        }

        /// <summary>
        /// Drops the last matching entry still waiting for the dispatch to end; false if none.
        /// </summary>
        public bool RemovePending(object func) {
            // Walks from the end so the newest match goes first; object Equals treats delegates
            // with the same target and method as equal.
            for (int i = m_Pending.Count - 1; i >= 0; i--) {
                if (Equals(m_Pending[i].callBack.Func, func)) {
                    m_Pending.RemoveAt(i);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Copies other's entries through the normal Add, so they are deferred if this set is
        /// dispatching, and isForLua becomes false on every copy.
        /// </summary>
        public void Add(CLogicCallBackSet other) {
            if (other == null || other.m_List.Count <= 0) {
                return;
            }
            for (int i = 0, count = other.m_List.Count; i < count; i++) {
                var callBack = other.m_List[i];
                // Because insert is true, equal-priority entries from other end up reversed: for
                // other's A then B, both at 5, B is placed ahead of A.
                this.Add(callBack.Func, callBack.prior, true, false);
            }
        }

        public void RemoveAt(int index) {
            // LogicCallBack is a struct, so the flag is set on a copy that must be written back
            // into the list.
            LogicCallBack cb = m_List[index];
            cb.isRemoving = true;
            m_List[index] = cb;
            m_NeedRemove = true;
        }

        public void CheckRemove() {
            if (!m_NeedRemove) {
                return;
            }
            m_NeedRemove = false;
            // Walking backward keeps RemoveAt from skipping the entry that slides into the freed
            // slot.
            for (int i = m_List.Count - 1; i >= 0; i--) {
                if (m_List[i].isRemoving) {
                    m_List.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Removes Lua entries at once instead of marking them, so later indexes shift; entries
        /// still in m_Pending are not touched.
        /// </summary>
        public void RemoveForLua() {
            for (int i = m_List.Count - 1; i >= 0; i--) {
                if (m_List[i].isForLua) {
                    m_List.RemoveAt(i);
                }
            }
        }
    }
}
