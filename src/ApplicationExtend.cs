/*
 * Exposes a global isQuiting flag as a static auto-property that any code may set.
 */
using FireEngine;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

public class ApplicationExtend {
    public static bool isQuiting {
        get;
        set;
    }
}
