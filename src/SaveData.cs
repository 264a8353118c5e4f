/*
 * Serializable save record; each new one is stamped with the build version, a fresh random
 * non-negative seed, valid set to true and a 0.6 look speed.
 */
using System;
using UnityEngine;

namespace quicken {

    [Serializable]
    public class SaveData {
        public bool valid;
        public string build;
        public int seed;
        public float lookspeed;

        public SaveData() {
            var random = new System.Random();
            this.build = BuildConstants.version;
            this.seed = random.Next();
            this.valid = true;
            this.lookspeed = 0.6f;
        }
    }
}
