/*
 * Camera modes: View2D is 0 and so the default, View3D is 1.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Com
{
    // 主场景2D相机，办公室、新手村、副本、情侣岛、幽魂之境用0
    public enum OperationType
    {
        View2D = 0, // 办公室、新手村、副本、情侣岛、幽魂之境
        View3D = 1  // 情侣驿站
    }
}
