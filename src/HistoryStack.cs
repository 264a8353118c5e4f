/*
 * A last-in-first-out stack over a linked list that holds at most Capacity items and drops the
 * oldest when full.
 */
using System.Collections.Generic;

namespace quicken {
    public class HistoryStack<T> {
        public int Capacity { get; }
        public int Count => items.Count;
        private LinkedList<T> items = new LinkedList<T>();
        public HistoryStack(int capacity) {
            this.Capacity = capacity;
        }

        public void Push(T item) {
            // When full, the oldest item at the front goes first, e.g. capacity 3 holding a,b,c
            // then Push(d) leaves b,c,d.
            if (items.Count == Capacity) {
                items.RemoveFirst();
                items.AddLast(new LinkedListNode<T>(item));
            } else {
                items.AddLast(new LinkedListNode<T>(item));
            }

        }

        public T Pop() {
            if (items.Count == 0) {
                return default;
            }
            var item = items.Last;
            items.RemoveLast();
            return item != null ? item.Value : default;
        }

        /// <summary>
        /// Has no empty check, unlike Pop, so callers must ensure Count is above 0.
        /// </summary>
        public T Peek() {
            return items.Last.Value;
        }
    }
}
