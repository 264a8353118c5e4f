/*
 * Stops on entry, then each frame perceives, turns toward alertPosition while shooting and holds
 * altitude; it leaves for Chase once canAttack is false.
 */
using UnityEngine;
namespace quicken
{
    public class State_Attack : FSMState
    {
        public State_Attack(MonsterFSM FSM) : base(FSM)
        {
            transitions = new ITransition[]{
                new Transition_BackToChase(),
            };
        }
        public override void Enter()
        {
            monster.Halt();
        }
        public override void Exit()
        {

        }
        public override void Update()
        {
            var me = monster.self;
            monster.UpdatePerception();
            var dToTarget = data.alertPosition - me.fps.centerOfMass;
            // Commit replaces the whole input, and move comes afterwards from MantainAltitude.
            // Slerp clamps its fraction: turnRate 15 at 60 fps turns 0.25 of the way per frame.
            Commit(new FPSInputState
            {
                lookDirection = Vector3.Slerp(input.lookDirection, dToTarget.normalized, config.turnRate * Time.deltaTime),
                shoot = true,
            });
            monster.MantainAltitude(me.fps.altitude);
        }
    }
}
