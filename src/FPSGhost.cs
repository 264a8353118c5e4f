/*
 * Follows the hero's FPSController: while it moves, its pose is appended each frame to a bounded
 * history, and after playbackDelay seconds of stillness this object loops through that history on
 * its own transform. Critter.onControllerChanged picks the target.
 */
using System.Collections.Generic;
using UnityEngine;
namespace quicken
{
    public class FPSGhost : MonoBehaviour, IRecordable
    {
        [SerializeField]
        int capacity = 2048;
        [SerializeField]
        float playbackDelay = 1.5f;
        List<RecordingSnapshot> history;
        FPSController target;
        TrailRenderer trail;
        int frame;
        /// <summary>
        /// Any idle time at all discards the old path when motion resumes, even a 0.1 s pause.
        /// </summary>
        float idleFor;
        void Awake()
        {
            history = new List<RecordingSnapshot>(capacity);
            trail = GetComponentInChildren<TrailRenderer>();
            Critter.onControllerChanged += OnControllerChanged;
        }
        void OnDestroy()
        {
            Critter.onControllerChanged -= OnControllerChanged;
        }
        void Update()
        {
            if (!target) return;

            // Speeds at or below 0.2 count as standing still.
            var isIdle = target.velocity.magnitude <= .2f;
            if (!isIdle)
            {
                if (idleFor > 0)
                    history.Clear();

                idleFor = 0;
                history.Add(target.Capture());
                while (history.Count > capacity)
                    history.RemoveAt(0);
            }
            else if (idleFor < playbackDelay)
            {
                idleFor += Time.deltaTime;
            }
            else if (history.Count > 0)
            {
                // frame advances before use and wraps by count: with 3 snapshots and frame 2 the
                // next is 0, where the trail is cleared so it does not join the path's end to its
                // start.
                frame++;
                frame %= history.Count;
                Restore(history[frame]);
                if (frame == 0)
                    trail.Clear();
            }
        }

        void OnControllerChanged(Critter obj)
        {
            // Drops the target only when its own critter stops being hero; a new hero is then
            // installed below.
            if (target && target == obj.fps && !obj.isHero)
                target = null;

            if (obj.isHero) target = obj.fps;
        }
        public RecordingSnapshot Capture()
        {
            return new RecordingSnapshot(this, transform.position, transform.rotation, Vector3.zero);
        }

        public void Restore(RecordingSnapshot snapshot)
        {
            transform.position = snapshot.position;
            transform.rotation = snapshot.rotation;
        }
    }
}
