/*
 * Falls back to Idle once no sight, noise or hit memory remains.
 */
namespace quicken
{
    public class Transition_ToIdle : ITransition
    {
        public bool Condition(MonsterFSMData data)
        {
            return !data.alerted;
        }

        public SID Target()
        {
            return SID.Idle;
        }
    }
}
