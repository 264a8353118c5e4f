/*
 * Fades a left or right wall-running cue in or out when the hero's FPSController reports entering
 * or leaving a wall. Both events go through Transition, which re-reads whether a wall is near on
 * this indicator's side, so one handler serves both.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace quicken {
    public class WallIndicator : MonoBehaviour {
        public enum Side {
            Left,
            Right
        }
        [SerializeField]
        private Side side = default;

        [SerializeField]
        private float onAlpha = 0.5f;

        [SerializeField]
        private Image target = default;

        [SerializeField]
        private float offAlpha = default;

        private void OnEnable() {
            FPSController.onWallEnter += OnWallEnter;
            FPSController.onWallExit += OnWallExit;
        }

        private void OnDisable() {
            FPSController.onWallEnter -= OnWallEnter;
            FPSController.onWallExit -= OnWallExit;
        }

        private void Start() {
            target.color = target.color.Alpha(0);
        }

        private void OnWallEnter(FPSController obj) {
            Transition(obj);
        }

        private void OnWallExit(FPSController obj) {
            Transition(obj);
        }

        private void Transition(FPSController obj) {
            // Events from non-hero controllers are ignored.
            if (obj.owner.isHero) {
                if (Validate(obj)) {
                    // Fades over 0.4 seconds with an elastic ease, so the alpha overshoots before
                    // it settles.
                    target.DOFade(onAlpha, 0.4f).SetEase(Ease.OutElastic);
                } else {
                    target.DOFade(offAlpha, 0.4f).SetEase(Ease.OutElastic);
                }
            }
        }

        /// <summary>
        /// Reads the current state, so an exit from a wall on the other side leaves this side lit
        /// while its own wall is still near.
        /// </summary>
        private bool Validate(FPSController obj) {
            switch (side) {
                case Side.Left:
                    return obj.isWallNearbyOnLeft;
                case Side.Right:
                    return obj.isWallNearbyOnRight;
                default:
                    return false;
            }
        }
    }
}
