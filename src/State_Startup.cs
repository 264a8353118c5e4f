/*
 * Halts on entry and runs no perception, then leaves on its first Update, since exactly one of its
 * Idle and Chase conditions always holds.
 */
namespace quicken
{
    public class State_Startup : FSMState
    {
        public State_Startup(MonsterFSM FSM) : base(FSM)
        {
            transitions = new ITransition[]{
                new Transition_ToIdle(),
                new Transition_ToChase(),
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
