/*
 * Starts chasing whenever alerted is true, from sight, noise or hit memory.
 */
namespace quicken
{
    public class Transition_ToChase : ITransition
    {
        public bool Condition(MonsterFSMData data)
        {
            return data.alerted;
        }

        public SID Target()
        {
            return SID.Chase;
        }
    }
}
