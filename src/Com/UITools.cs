/*
 * Turns every GraphicRaycaster under a root object on or off, including raycasters on inactive
 * children. It does this by collecting them into one shared static list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Com
{
    public class UITools
    {
        /// <summary>
        /// One list is reused by every call to avoid allocating a new list each time.
        /// </summary>
        static List<UnityEngine.UI.GraphicRaycaster> s_RaycasterList = new List<UnityEngine.UI.GraphicRaycaster>();
        /// <summary>
        /// 设置GraphicRaycaster开关
        /// </summary>
        /// <param name="state">是否开启射线</param>
        public static void SetGraphicRaycasterState(GameObject root, bool state)
        {
            root.GetComponentsInChildren<UnityEngine.UI.GraphicRaycaster>(true, s_RaycasterList);
            for (int i = 0; i < s_RaycasterList.Count; i++)
            {
                s_RaycasterList[i].enabled = state;
            }

            // Clearing the list afterwards stops the static buffer from keeping references to the
            // components.
            s_RaycasterList.Clear();
        }
    }
}
