/*
 * Shadow modes Simple 0 and Projector 1; Max, 2, counts them.
 */
using UnityEngine;

namespace Com
{
    public enum ShadowType
    {
        Simple = 0,
        Projector = 1,
        Max = 2,
    }
}
