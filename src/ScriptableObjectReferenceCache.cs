using System.Collections.Generic;
using Sirenix.Serialization;
using UnityEngine;

/// <summary>
/// Lets save data refer to ScriptableObject assets by GUID string: the serializer writes an
/// asset as its GUID and reads the GUID back as the same asset.
/// </summary>
[CreateAssetMenu]
public class ScriptableObjectReferenceCache : ScriptableObject, IExternalStringReferenceResolver {
    [SerializeField]
    private List<SOCacheEntry> entries = new List<SOCacheEntry>();

    private Dictionary<string, ScriptableObject> objectsByGuid;
    private Dictionary<ScriptableObject, string> guidsByObject;

    public IExternalStringReferenceResolver NextResolver { get; set; }

    /// <summary>
    /// Builds the lookups both ways from the entries; entries without a GUID or asset are skipped.
    /// </summary>
    public void Initialize() {
        objectsByGuid = new Dictionary<string, ScriptableObject>();
        guidsByObject = new Dictionary<ScriptableObject, string>();

        foreach (var entry in entries) {
            if (entry == null || string.IsNullOrEmpty(entry.Guid) || entry.ScriptableObject == null) {
                continue;
            }
            objectsByGuid[entry.Guid] = entry.ScriptableObject;
            guidsByObject[entry.ScriptableObject] = entry.Guid;
        }
    }

    public bool CanReference(object value, out string id) {
        if (guidsByObject == null) {
            Initialize();
        }

        var scriptableObject = value as ScriptableObject;
        if (scriptableObject != null && guidsByObject.TryGetValue(scriptableObject, out id)) {
            return true;
        }

        id = null;
        return false;
    }

    public bool TryResolveReference(string id, out object value) {
        if (objectsByGuid == null) {
            Initialize();
        }

        if (id != null && objectsByGuid.TryGetValue(id, out ScriptableObject scriptableObject)) {
            value = scriptableObject;
            return true;
        }

        value = null;
        return false;
    }
}
