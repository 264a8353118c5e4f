/*
 * Caches a Behaviour fetched on the first Get, by FindObjectOfType by default or else by the given
 * retriever.
 */
using UnityEngine;

namespace quicken {
    public class LazyMonoReference<T> where T : Behaviour {

        public delegate T InstanceRetriever();

        private T cache;
        private InstanceRetriever retriever;

        public LazyMonoReference() {
            this.retriever = DefaultRetriever;
        }

        public LazyMonoReference(InstanceRetriever retriever) {
            this.retriever = retriever;
        }

        public T Get() {
            // Unity's == treats a destroyed object as null, so a destroyed or never-found instance
            // is fetched again on the next Get.
            if (cache == null) {
                cache = retriever();
            }
            return cache;
        }

        private T DefaultRetriever() {
            return GameObject.FindObjectOfType<T>();
        }
    }
}
