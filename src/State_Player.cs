/*
 * Used while this critter is the hero: halts AI input on entry, does nothing per frame, and hands
 * back to Startup once isMain turns false.
 */
namespace quicken
{
    public class State_Player : FSMState
    {
        public State_Player(MonsterFSM FSM) : base(FSM)
        {
            transitions = new ITransition[]{
                new Transition_NPCControlled(),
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
