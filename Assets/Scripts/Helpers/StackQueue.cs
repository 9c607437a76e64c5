using System.Collections.Generic;

namespace Assets.Scripts.Helpers
{
    /// <summary>
    /// One wait list for two orders: Push puts an item in front of everything waiting, Enqueue
    /// behind it; Pop takes the front item.
    /// </summary>
    public class StackQueue<T>
    {
        private readonly LinkedList<T> _items = new LinkedList<T>();

        public int Count
        {
            get { return _items.Count; }
        }

        public void Push(T item)
        {
            _items.AddFirst(item);
        }

        public void Enqueue(T item)
        {
            _items.AddLast(item);
        }

        /// <summary>
        /// Throws when nothing is waiting.
        /// </summary>
        public T Pop()
        {
            if (_items.Count == 0)
            {
                throw new System.InvalidOperationException("StackQueue is empty.");
            }

            var item = _items.First.Value;
            _items.RemoveFirst();
            return item;
        }

        public void Clear()
        {
            _items.Clear();
        }
    }
}
