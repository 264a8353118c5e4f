/*
 * Service that records and replays subscribed IRecordable objects. While Recording, each Update
 * stores one frame holding a snapshot from every subscriber, keeping the newest capacity frames;
 * during Playback, each Update steps a looping head to the next frame, restores every snapshot
 * through its source, then syncs physics transforms.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace quicken
{
    public class ReplayManager : MonoBehaviour, IService
    {
        /// <summary>
        /// A set, so subscribing twice has no effect; snapshot order within a frame follows set
        /// enumeration.
        /// </summary>
        HashSet<IRecordable> recordables;
        List<ReplayFrame> frames;
        [SerializeField]
        int capacity = 2048;
        public enum Status
        {
            Idle,
            Recording,
            Playback
        }
        [SerializeField]
        Status status;
        [SerializeField]
        int framesCaptured;
        [SerializeField]
        int head;

        public static event Action onRecord;
        public static event Action onStop;
        public static event Action onPlayback;

        void Awake()
        {
            recordables = new HashSet<IRecordable>();
            frames = new List<ReplayFrame>();
        }
        void Start()
        {
            ServiceLocator.Register<ReplayManager>(this);
        }
        void OnDestroy()
        {
            ServiceLocator.Unregister<ReplayManager>();
        }
        public void Subscribe(IRecordable recordable)
        {
            recordables.Add(recordable);
        }
        public void Unsubscribe(IRecordable recordable)
        {
            recordables.Remove(recordable);
        }
        public void Erase()
        {
            // Clears frames without raising onStop; head is kept and wraps back into range on the
            // next playback step.
            status = Status.Idle;
            frames.Clear();
        }
        public void Record()
        {
            status = Status.Recording;
            onRecord?.Invoke();
            PrintStatusToDebugConsole();
        }
        public void Stop()
        {
            status = Status.Idle;
            onStop?.Invoke();
            PrintStatusToDebugConsole();
        }
        public void Play()
        {
            status = Status.Playback;
            onPlayback?.Invoke();
            PrintStatusToDebugConsole();
        }
        public void Toggle()
        {
            // Cycles Idle, Recording, Playback and back, since Playback (2) plus 1 gives 3 % 3 =
            // 0; unlike Record, Stop and Play, it raises no event.
            status = (Status)(((int)status + 1) % 3);
            PrintStatusToDebugConsole();
        }

        private void PrintStatusToDebugConsole()
        {
            Debug.Log($"Replay :: {status}");
        }

        public Status GetStatus()
        {
            return status;
        }
        void Update()
        {
            switch (status)
            {
                case Status.Recording:
                    CaptureFrame();
                    break;
                case Status.Playback:
                    AdvancePlayback();
                    break;
            }
        }
        void CaptureFrame()
        {
            var frame = new ReplayFrame
            {
                data = new List<RecordingSnapshot>()
            };
            foreach (var r in recordables)
            {
                var snapshot = r.Capture();
                frame.data.Add(snapshot);
            }
            frames.Add(frame);
            while (frames.Count > capacity)
                frames.RemoveAt(0);
            framesCaptured = frames.Count;
        }
        void AdvancePlayback()
        {
            if (frames.Count == 0) return;
            // Head advances before use: with 3 frames and head 2 the next frame shown is 0, so
            // playback loops.
            head++;
            head %= frames.Count;
            foreach (var f in frames[head].data)
            {
                f.source.Restore(f);
            }
            // Pushes restored transforms into physics so raycasts this frame see the replayed
            // poses.
            Physics.SyncTransforms();
        }
    }
}
