/*
 * Leaves the stunned state for Idle once isStunned is false again.
 */
namespace quicken
{
    public class Transition_FromStunned : ITransition
    {
        public bool Condition(MonsterFSMData data)
        {
            return !data.isStunned;
        }

        public SID Target()
        {
            return SID.Idle;
        }
    }
}
