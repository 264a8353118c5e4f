/*
 * Sends Attack back to Chase once canAttack turns false after perception.
 */
namespace quicken
{
    public class Transition_BackToChase : ITransition
    {
        public bool Condition(MonsterFSMData data)
        {
            return !data.canAttack;
        }

        public SID Target()
        {
            return SID.Chase;
        }
    }
}
