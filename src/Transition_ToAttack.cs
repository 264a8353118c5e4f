/*
 * Moves to Attack whenever perception reports canAttack true this frame.
 */
namespace quicken
{
    public class Transition_ToAttack : ITransition
    {
        public bool Condition(MonsterFSMData data)
        {
            return data.canAttack;
        }

        public SID Target()
        {
            return SID.Attack;
        }
    }
}
