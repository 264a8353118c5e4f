/*
 * Null-tolerant kill helpers: Cancel on a null tween does nothing, and complete=true jumps the
 * tween to its end before killing it.
 */
using DG.Tweening;

namespace quicken {
    public static class DoTweenExtensions {
        public static void Cancel(this Sequence sequence, bool complete = false) {
            sequence?.Kill(complete);
        }

        public static void Cancel(this Tween tween, bool complete = false) {
            tween?.Kill(complete);
        }
    }
}
