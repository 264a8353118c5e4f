/*
 * Spawns health and fuel gem prefabs when a non-hero Mortal takes damage from a blast whose config
 * asks for drops. The number of gems grows with the damage dealt, they appear at the victim's
 * center of mass, and they are parented under this manager.
 */
using UnityEngine;

namespace quicken
{
    public class CollectibleManager : MonoBehaviour
    {
        private const float gemCountMultiplier = 0.5f;

        [SerializeField]
        private GameObject healthGem;

        [SerializeField]
        private GameObject fuelGem;

        private void OnEnable()
        {
            Mortal.onChange += OnChange;
            Mortal.onKilled += OnKill;
        }


        private void OnDisable()
        {
            Mortal.onChange -= OnChange;
            Mortal.onKilled -= OnKill;
        }

        private void OnChange(MortalEvent mortalEvent)
        {
            if (mortalEvent.context.owner.isHero)
            {
                return;
            }

            TrySpawnCollectibles(mortalEvent);
        }

        private void OnKill(Mortal mortal)
        {
            if (mortal.owner.isHero)
            {
                return;
            }
        }

        private void TrySpawnCollectibles(MortalEvent mortalEvent)
        {
            var spawnPosition = mortalEvent.context.owner.fps.centerOfMass;
            // Half a gem per point of damage, rounded up: 5 damage gives ceil(2.5) = 3 gems, and 1
            // damage gives 1. Heal events, including the Reset event each Mortal raises at start,
            // report damage 0 and spawn none.
            var count = Mathf.CeilToInt(mortalEvent.damage * gemCountMultiplier);

            // Events whose blast has no config are skipped; when both drop flags are set, count
            // gems of each kind are spawned.
            if (mortalEvent.blastEvent.config != null)
            {
                if (mortalEvent.blastEvent.config.blastModifier.HasFlag(BlastModifier.InvokeHealthDrop))
                {
                    Spawn(healthGem, spawnPosition, count);
                }

                if (mortalEvent.blastEvent.config.blastModifier.HasFlag(BlastModifier.InvokeFuelDrop))
                {
                    Spawn(fuelGem, spawnPosition, count);
                }
            }
        }

        private void Spawn(GameObject fab, Vector3 position, int count)
        {
            for (int i = 0; i < count; i++)
            {
                Spawn(fab, position);
            }
        }

        private void Spawn(GameObject fab, Vector3 position)
        {
            var spawnInstance = Instantiate(fab, position, Quaternion.identity);
            // SetParent keeps the world position by default, so gems stay at the spawn point.
            spawnInstance.transform.SetParent(transform);
        }
    }
}
