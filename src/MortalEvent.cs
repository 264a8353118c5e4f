/*
 * Each struct carries one hit point change: HitPointEvent for destructible scenery, and
 * MortalEvent for a Mortal together with its blast. A negative deltaHP means damage and a positive
 * one means heal.
 */
namespace quicken
{
    public struct HitPointEvent
    {
        public int deltaHP;
        public bool causedByHero;
        public bool isLethal;

        public HitPointEvent(int deltaHP = 0, bool causedByHero = false, bool isLethal = false)
        {
            this.deltaHP = deltaHP;
            this.causedByHero = causedByHero;
            this.isLethal = isLethal;
        }

        /// <summary>
        /// The conditional keeps deltaHP only when it is negative and 0 otherwise, so a heal
        /// reports no damage; heal below keeps only a positive delta, so a loss of 7 gives heal 0.
        /// </summary>
        public int damage => (deltaHP < 0 ? deltaHP : 0).Min(0).Abs();
        public int heal => (deltaHP > 0 ? deltaHP : 0).Max(0);
    }

    public struct MortalEvent
    {
        public Mortal context;
        public BlastEvent blastEvent;
        public int deltaHP;
        public bool causedByHero;
        public bool isLethal;

        public MortalEvent(Mortal context, BlastEvent blastEvent, int deltaHP = 0, bool causedByHero = false, bool isLethal = false)
        {
            this.context = context;
            this.blastEvent = blastEvent;
            this.deltaHP = deltaHP;
            this.causedByHero = causedByHero;
            this.isLethal = isLethal;
        }

        public int damage => (deltaHP < 0 ? deltaHP : 0).Min(0).Abs();
        public int heal => (deltaHP > 0 ? deltaHP : 0).Max(0);
    }
}
