/*
 * Switches to player control while this critter is the hero, through isMain.
 */
namespace quicken
{
    public class Transition_ToPlayerControlled : ITransition
    {
        public bool Condition(MonsterFSMData data)
        {
            return data.isMain;
        }

        public SID Target()
        {
            return SID.Player;
        }
    }
}
