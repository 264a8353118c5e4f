/*
 * Stops the monster on entry and has no transitions, so the FSM stays here with no per-frame
 * behaviour.
 */
namespace quicken
{
    public class State_Death : FSMState
    {
        public State_Death(MonsterFSM FSM) : base(FSM)
        {
            transitions = new ITransition[]{};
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
