/*
 * Column value types for table data; Unkown, 0, is the default.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Com
{
    public enum FieldType
    {
        Unkown = 0,
        Int,
        Float,
        String,
        Vector2,
        Vector3,
        Bool,
        Int64,
    }
}
