/*
 * Maps command IDs 0 to 2559 to callback sets created on first use. RunCommandHook calls a
 * command's handlers in priority order, one at a time, with their exceptions logged and their
 * calls recorded in Performance. RemoveCommandHook only marks listed handlers. Update compacts one
 * slot per call, so a full sweep takes 2560 calls.
 */
using System;

namespace FireEngine {
    internal class CLogicCreator {
        /// <summary>
        /// Fixed size; AddCommandHook, RunCommandHook and RemoveCommandHook all reject IDs outside
        /// it.
        /// </summary>
        CLogicCallBackSet[] m_CommandCB = new CLogicCallBackSet[2560];

        public bool AddCommandHook(int commandID, LogicEventCallBack func, int prior, bool isForLua) {
            if (commandID < 0 || commandID >= this.m_CommandCB.Length) {
                return false;
            }
            if (this.m_CommandCB[commandID] == null) {
                this.m_CommandCB[commandID] = new CLogicCallBackSet();
            }
            this.m_CommandCB[commandID].Add(func, prior, false, isForLua);
            return true;
        }

        /// <summary>
        /// Round-robin cursor over m_CommandCB for the one-slot-per-call compaction.
        /// </summary>
        int m_CheckCommandIndex;
        public void Update() {
            if (m_CheckCommandIndex >= m_CommandCB.Length) {
                m_CheckCommandIndex = 0;
            }
            var callBackSet = m_CommandCB[m_CheckCommandIndex++];
            if (callBackSet != null)
                callBackSet.CheckRemove();
        }

        public void RunCommandHook(int commandID, IVarList args) {
            if (commandID < 0 || commandID >= m_CommandCB.Length)
                return;

            CLogicCallBackSet callBackSet = m_CommandCB[commandID];
            if (callBackSet == null)
                return;

            int perfIndex = -1;
            // Count is read once. Handlers added while this loop runs wait in the set's pending
            // list, and marked ones come back null and are skipped.
            int count = callBackSet.count;
            callBackSet.BeginDispatch();
            for (int i = 0; i < count; i++) {
                LogicEventCallBack func = callBackSet.GetFunc<LogicEventCallBack>(i, out perfIndex);
                if (func != null) {
                    //launch stopwatch
                    long timeStartTick = Performance.statisticalDeeply ? System.DateTime.Now.Ticks : 0;

                    // A throwing handler is logged and the rest still run.
                    try {
                        func(args);
                    }
                    catch (Exception e) {
                        Debugger.LogException(e);
                    }

                    //stop stopwatch
                    long costTicks = Performance.statisticalDeeply ? System.DateTime.Now.Ticks - timeStartTick : 0;
                    Performance.SetRunned(perfIndex, costTicks);
                }
            }
            callBackSet.EndDispatch();
        }

        /// <summary>
        /// Removes only the newest matching handler and returns true if one was dropped or marked;
        /// marked handlers stay listed until Update reaches this slot.
        /// </summary>
        public bool RemoveCommandHook(int commandID, LogicEventCallBack func) {
            if (commandID < 0 || commandID >= m_CommandCB.Length) {
                return false;
            }

            if (m_CommandCB[commandID] == null) {
                return false;
            }

            var callBackSet = m_CommandCB[commandID];
            // Handlers still waiting for a dispatch to end are the newest, so they go first.
            if (callBackSet.RemovePending(func)) {
                return true;
            }
            // Marked handlers read as null here, so removing the same delegate again reaches the
            // next older copy.
            for (int i = callBackSet.count - 1; i >= 0; i--) {
                if (callBackSet.GetFunc<LogicEventCallBack>(i) == func) {
                    callBackSet.RemoveAt(i);
                    return true;
                }
            }
            return false;
        }
    }
}
