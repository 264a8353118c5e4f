/*
 * Halts on entry, then hovers at preferredAltitudeIdle; MantainAltitude also refreshes perception,
 * which lets the Chase transition see alerted. Exits go to player control, stun or chase, in that
 * order.
 */
namespace quicken
{
    public class State_Idle : FSMState
    {
        public State_Idle(MonsterFSM FSM) : base(FSM)
        {
            transitions = new ITransition[]{
                new Transition_ToPlayerControlled(),
                new Transition_ToStunned(),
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
            monster.MantainAltitude(config.preferredAltitudeIdle);
        }
    }
}
