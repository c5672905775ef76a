/*
 * Declares an empty SoulMonoBehaviour component that also runs in edit mode, one per object at
 * most.
 */
using Com;
using FireEngine;
using UnityEngine;

[ExecuteInEditMode]
[DisallowMultipleComponent]
public class DirectionalLightWrap : SoulMonoBehaviour {
}
