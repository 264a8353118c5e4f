/*
 * Returns from player control to Startup once this critter stops being hero.
 */
namespace quicken
{
    public class Transition_NPCControlled : ITransition
    {
        public bool Condition(MonsterFSMData data)
        {
            return !data.isMain;
        }

        public SID Target()
        {
            return SID.Startup;
        }
    }
}
