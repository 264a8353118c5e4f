using UnityEngine;
using Sirenix.Serialization;
using System.IO;
using System;

namespace quicken
{
    /// <summary>
    /// Handles save/load logic, also tiggers OnSaved/OnLoaded callbacks
    /// </summary>
    public class SaveManager : MonoBehaviour, IService
    {

        const string filename = "save_00.json";

        [SerializeField]
        bool verbose = true;

        public static event Action onLoaded;
        public static event Action onSaved;
        public static event Action onCleared;

        [SerializeField]
        ScriptableObjectReferenceCache referenceCache;
        public SaveData data;

        public string path
        {
            get
            {
                var base_dir = string.Empty;

#if  UNITY_ANDROID || config__develop_internal
                base_dir = Application.persistentDataPath;
#else
                base_dir =  Application.persistentDataPath;
#endif

                var dir = Path.Combine(base_dir,"save");

                if (!Directory.Exists(dir)) { Directory.CreateDirectory(dir); }

                return Path.Combine(dir, filename);

            }
        }

        private void DebugMessage(string msg)
        {
            if (verbose)
            {
                Debug.Log(msg);
            }
        }

        private void Awake()
        {
            referenceCache.Initialize();

            Load();
            if (!IsLoadedStateValid())
            {
                InitializeSaveData();
            }

            AppNavigator.onGoto += OnNavigate;
        }

        private void OnDestroy()
        {
            AppNavigator.onGoto -= OnNavigate;
        }

        private void OnNavigate(SceneID obj)
        {
            Save();
        }

        private void OnApplicationQuit()
        {
            Save();
        }

        public void Save()
        {
            SaveState(referenceCache);
        }
        
        public void Load()
        {
            LoadState(referenceCache);
        }

        public void ClearState()
        {
            DebugMessage("Loaded save data cleared");
            data = null;

            onCleared?.Invoke();
        }
        
        public void Erase()
        {
            DebugMessage("Erasing save data");
            ClearState();
            DeleteSaveFile();
        }

        public void InitializeSaveData()
        {
            DebugMessage("New save data initalized");
            data = new SaveData();
        }

        public void OpenSaveFolder()
        {
            Application.OpenURL("file://" + Path.GetDirectoryName(path));
        }

        public bool IsLoadedStateValid()
        {
            return data != null && data.valid && data.build == BuildConstants.version;
        }

        public bool HasSaveFile()
        {
            return File.Exists(path);
        }

        void SaveState(ScriptableObjectReferenceCache referenceCache)
        {
            if (!IsLoadedStateValid())
            {
                DebugMessage("Save state is null or invalid, aborting save to disk");
                return;
            }

            var context = new SerializationContext();
            context.StringReferenceResolver = referenceCache;

            DebugMessage("Saving state to disk :: " + path);
            byte[] bytes = SerializationUtility.SerializeValue(data, DataFormat.JSON, context);
            File.WriteAllBytes(path, bytes);

            onSaved?.Invoke();
        }

        void LoadState(ScriptableObjectReferenceCache referenceCache)
        {
            if (!HasSaveFile())
            {
                DebugMessage("No save file found");
                return;
            }

            DebugMessage("Loading state from disk");

            var context = new DeserializationContext();
            context.StringReferenceResolver = referenceCache;

            byte[] bytes = File.ReadAllBytes(path);
            data = SerializationUtility.DeserializeValue<SaveData>(bytes, DataFormat.JSON, context);

            if (!IsLoadedStateValid())
            {
                DebugMessage("Loaded save data invalid");
                InitializeSaveData();
            }


            onLoaded?.Invoke();

        }

        void DeleteSaveFile()
        {
            if (!HasSaveFile())
            {
                DebugMessage("No save file found");
                return;
            }

            File.Delete(path);
        }
    }
}
