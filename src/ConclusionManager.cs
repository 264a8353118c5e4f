/*
 * Tracks a level run from Start: elapsed time, non-hero kills, and the map's par and best times.
 * The hero's death opens the defeat scene. The hero entering a goal zone, or a won encounter,
 * opens the victory scene after storing any new best time. It registers with the service locator
 * in Start, unregisters on destroy, and exposes its results as read-only properties.
 */
using UnityEngine;

namespace quicken
{
    public class ConclusionManager : MonoBehaviour, IService
    {
        private float startTime;
        private MapConfig mapConfig;

        public int killCount { get; private set; }
        public float parTime { get; private set; }
        public bool isNewRecord { get; private set; }
        public float bestTime { get; private set; }
        public float finishTime { get; private set; }
        public float elapsedTime => Time.time - startTime;

        private void Start()
        {
            startTime = Time.time;
            killCount = 0;
            isNewRecord = false;

            ServiceLocator.Register(this);

            // The map comes from MapLoader.mapToLoad, so that must be set before this Start runs.
            mapConfig = MapLoader.mapToLoad;
            parTime = mapConfig.parTime;

            bestTime = mapConfig.GetBestTime();
        }

        private void OnDestroy()
        {
            ServiceLocator.Unregister<ConclusionManager>();
        }

        private void OnEnable()
        {
            Mortal.onKilled += OnKilled;
            Goalzone.onEnter += OnGoal;
            Encounter.onFinished += OnEncounterFinished;
        }

        private void OnDisable()
        {
            Mortal.onKilled -= OnKilled;
            Goalzone.onEnter -= OnGoal;
            Encounter.onFinished -= OnEncounterFinished;
        }

        private void OnGoal(Goalzone zone, Collider collider)
        {
            // Only the hero's own collider counts; other bodies entering the goal are ignored, as
            // is any entry while CritterManager has no hero.
            var heroCritter = ServiceLocator.Get<CritterManager>().hero;

            if (heroCritter && heroCritter.gameObject == collider.gameObject)
            {
                Victory();
            }
        }

        private void OnKilled(Mortal obj)
        {
            if (obj.owner.isHero)
            {
                Defeat();
            }
            else
            {
                // Every non-hero Mortal death counts, including gibs, which also raise onKilled.
                killCount++;
            }
        }

        private void OnEncounterFinished(Encounter encounter)
        {
            if (encounter.victory)
            {
                Victory();
            }
        }

        private static void Defeat()
        {
            AppNavigator.Open(SceneID.Defeat);
        }

        private void Victory()
        {
            finishTime = elapsedTime;
            // A record needs a strictly smaller time: a best of 60 and a finish of 55 sets one and
            // saves 55 to the map config, but a tie does not.
            isNewRecord = bestTime > finishTime;

            if (isNewRecord)
            {
                bestTime = finishTime;
                mapConfig.SetBestTime(finishTime);
            }

            AppNavigator.Open(SceneID.Victory);
        }
    }
}
