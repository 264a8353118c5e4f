/*
 * Serializable pair tying a string GUID to a ScriptableObject, serialized by Unity through private
 * fields, set by the constructor and exposed read-only.
 */
using System;
using UnityEngine;

[Serializable]
public class SOCacheEntry {
    [SerializeField]
    private string guid;
    [SerializeField]
    private ScriptableObject scriptableObject;

    public string Guid => guid;
    public ScriptableObject ScriptableObject => scriptableObject;

    public SOCacheEntry(string guid, ScriptableObject scriptableObject) {
        this.guid = guid;
        this.scriptableObject = scriptableObject;
    }
}
