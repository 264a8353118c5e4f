/*
 * Halts on entry and waits; its only transition returns to Idle once isStunned clears, so player
 * control is not checked here.
 */
namespace quicken
{
    public class State_Stunned : FSMState
    {
        public State_Stunned(MonsterFSM FSM) : base(FSM)
        {
            transitions = new ITransition[]{
                new Transition_FromStunned(),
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

        }
    }
}
