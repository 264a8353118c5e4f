/*
 * Pose and velocity of one recordable at one moment, tagged with its source so playback can hand
 * the snapshot back through source.Restore.
 */
using UnityEngine;
namespace quicken {
    public struct RecordingSnapshot {
        public IRecordable source;
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 velocity;
        public RecordingSnapshot(IRecordable source, Vector3 position, Quaternion rotation, Vector3 velocity)
        {
            this.source = source;
            this.position = position;
            this.rotation = rotation;
            this.velocity = velocity;
        }
    }
}
