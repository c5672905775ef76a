using DG.Tweening;
using UnityEngine;

namespace Unity.Collections {
    public static class ShortcutExtensions {
        /// <summary>Completes or kills all tweens that use the given target</summary>
        /// <param name="target"></param>
        /// <param name="complete">If TRUE completes the tween, otherwise kills it</param>
        public static int DOKill(this Component target, bool complete = false)
        {
            // Returns how many tweens were killed or completed for this target.
            return DOTween.Kill(target, complete);
        }
    }
}
