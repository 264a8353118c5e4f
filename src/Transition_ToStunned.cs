/*
 * Enters Stunned whenever isStunned is true, as copied each frame from mort.
 */
namespace quicken
{
    public class Transition_ToStunned : ITransition
    {
        public bool Condition(MonsterFSMData data)
        {
            return data.isStunned;
        }

        public SID Target()
        {
            return SID.Stunned;
        }
    }
}
