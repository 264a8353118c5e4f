/*
 * Each frame, the chase state may raise a vocalize event, refreshes perception, and steers toward
 * alertPosition pulled back by preferredDistance, pushed away from recent shots when threatened,
 * and raised to a height easing between the near and far altitudes with horizontal distance. It
 * halts on entry and exit and leaves for player control, stun, idle or attack in that priority
 * order.
 */
using System;
using DG.Tweening;
using UnityEngine;
namespace quicken
{
    public class State_Chase : FSMState
    {
        public static event Action<State_Chase> onEnter;
        public static event Action<State_Chase> onVocalize;
        Timeout vocalizeTimeout;
        float vocalizeDelay => UnityEngine.Random.Range(1f, 2f);
        public State_Chase(MonsterFSM FSM) : base(FSM)
        {
            transitions = new ITransition[]{
                new Transition_ToPlayerControlled(),
                new Transition_ToStunned(),
                new Transition_ToIdle(),
                new Transition_ToAttack(),
            };
            vocalizeTimeout = new Timeout(() => vocalizeDelay);
            vocalizeTimeout.Reset();
        }
        public override void Enter()
        {
            monster.Halt();
            onEnter?.Invoke(this);
        }
        public override void Exit()
        {
            monster.Halt();
        }
        public override void Update()
        {
            vocalizeTimeout.Burn();
            if (vocalizeTimeout.isCompleted)
            {
                vocalizeTimeout.Reset();
                onVocalize?.Invoke(this);
            }
            var me = monster.self;
            monster.UpdatePerception();
            var target = data.alertPosition;
            var dToTarget = target - me.fps.centerOfMass;
            var pDesiredRaw = target;
            if (FSM.data.threatened)
            {
                // The dash is scaled by threatProximity eased with InOutQuad: proximity 0.5 stays
                // 0.5, moving halfway toward the avoidance point.
                var norm = DG.Tweening.DOVirtual.EasedValue(0, 1, FSM.data.threatProximity, Ease.InOutQuad);
                var dDashInDir = FSM.data.threatAvoidancePosition - me.fps.centerOfMass;
                pDesiredRaw += dDashInDir * norm;
            }
            // Backs off from the target toward the monster's side by preferredDistance.
            pDesiredRaw += -dToTarget.XZ().normalized * config.preferredDistance;
            // Example with defaults: horizontal distance 5.5 gives InverseLerp(3, 8, 5.5) = 0.5,
            // eased by InOutSine to 0.5, so yOffset is 2, halfway between 1 and 3.
            var descent = Mathf.InverseLerp(config.preferredDistance, config.preferredDistance + config.descentDistance, dToTarget.XZ().magnitude);
            var yOffset = DG.Tweening.DOVirtual.EasedValue(config.preferredAltitudeNear, config.preferredAltitudeFar, descent, Ease.InOutSine);
            pDesiredRaw.y += yOffset;
            var velocity = pDesiredRaw - me.fps.centerOfMass;
            // Within 1 unit the move is zeroed; beyond it the clamp leaves a unit-length local
            // direction.
            var shouldStop = velocity.magnitude < 1;
            var velocityLocal = me.transform.InverseTransformDirection(velocity.normalized);
            velocityLocal = Vector3.ClampMagnitude(velocityLocal, velocity.magnitude);
            FSM.data.destination = pDesiredRaw;
            Commit(new FPSInputState
            {
                lookDirection = Vector3.Slerp(input.lookDirection, dToTarget.normalized, config.turnRate * Time.deltaTime),
                move = shouldStop ? Vector3.zero : velocityLocal,
            });
        }
    }
}
