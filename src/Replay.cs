/*
 * Frames hold lists of snapshots; recordable objects produce snapshots and can be restored from
 * them.
 */
using System.Collections.Generic;

namespace quicken {

public struct ReplayFrame {
    public List<RecordingSnapshot> data;
}

public interface IRecordable {
    RecordingSnapshot Capture();
    void Restore(RecordingSnapshot snapshot);
}

}
