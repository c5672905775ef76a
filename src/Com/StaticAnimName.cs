/*
 * Holds one animation name string and two event parameter strings, "begin" and "end".
 */
using UnityEngine;

namespace Com
{
    public class StaticAnimName
    {
        public static readonly string openSplitPanelAnim = "OpenSplitPanel";
        public static readonly string openSplitPanelAnimEventBeginParam = "begin";
        public static readonly string openSplitPanelAnimEventEndParam = "end";
    }
}
