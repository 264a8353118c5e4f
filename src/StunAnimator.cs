/*
 * Shakes a target's rotation for as long as the parent Mortal is stunned, driven by that Mortal's
 * stun enter and exit events. When the stun ends, it restores the rotation saved in Awake.
 */
using UnityEngine;
using DG.Tweening;

namespace quicken
{
    public class StunAnimator : MonoBehaviour
    {
        [SerializeField]
        private Transform shakeTarget;
        [SerializeField]
        private int shakeVibrato = 20;
        [SerializeField]
        private Vector3 shakeAmount = Vector3.one * 20f;

        private Mortal self;
        private Quaternion defaultLocalRotation;

        private void Awake()
        {
            self = GetComponentInParent<Mortal>();
            defaultLocalRotation = shakeTarget.localRotation;
        }

        private void OnEnable()
        {
            Mortal.onStunEnter += OnStunEnter;
            Mortal.onStunExit += OnStunExit;
        }

        private void OnDisable()
        {
            Mortal.onStunEnter -= OnStunEnter;
            Mortal.onStunExit -= OnStunExit;
        }

        private void OnStunEnter(Mortal obj)
        {
            if (obj == self)
            {
                // Killing running tweens and restoring the stored rotation first keeps repeated
                // stuns from stacking shakes or drifting away from rest.
                shakeTarget.DOKill();
                shakeTarget.localRotation = defaultLocalRotation;
                // A quarter-second shake without fade-out, looped forever by -1 until OnStunExit
                // kills it.
                shakeTarget.DOShakeRotation(0.25f, shakeAmount, shakeVibrato, 90f, false).SetLoops(-1, LoopType.Incremental);
            }
        }

        private void OnStunExit(Mortal obj)
        {
            if (obj == self)
            {
                shakeTarget.DOKill();
                shakeTarget.localRotation = defaultLocalRotation;
            }
        }
    }
}
