using System.Collections.Generic;
using System.Linq;

namespace Intel.Calnotor.Pinning.ShellExt
{
    /// <summary>
    /// Fixed-capacity dictionary; a new key at capacity first evicts the entry that sorts last by
    /// the pair comparer. Every access takes one lock.
    /// </summary>
    internal class CircularDictBuffer<TKey, TValue>
    {
        private int _capacity;
        private Dictionary<TKey, TValue> _buffer;
        private IComparer<KeyValuePair<TKey, TValue>> _pairComparer;
        private object _bufferLock = new object();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="capacity">Upper bound on the number of entries</param>
        /// <param name="keyComparer">Decides which keys are the same entry</param>
        /// <param name="pairComparer">Orders the entries; the last one is evicted first</param>
        public CircularDictBuffer(int capacity, IEqualityComparer<TKey> keyComparer, IComparer<KeyValuePair<TKey, TValue>> pairComparer)
        {
            _capacity = capacity;
            _buffer = new Dictionary<TKey, TValue>(capacity, keyComparer);
            _pairComparer = pairComparer;
        }

        public bool ContainsKey(TKey key)
        {
            lock (_bufferLock)
            {
                return _buffer.ContainsKey(key);
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException for a key that is not in the buffer.
        /// </summary>
        public TValue this[TKey key]
        {
            get
            {
                lock (_bufferLock)
                {
                    return _buffer[key];
                }
            }
        }

        /// <summary>
        /// Adds the entry, or replaces the value of a key already there; only a new key at
        /// capacity evicts.
        /// </summary>
        public void Add(TKey key, TValue value)
        {
            lock (_bufferLock)
            {
                if (!_buffer.ContainsKey(key) && _buffer.Count >= _capacity)
                {
                    // Values can change in place (LastUpdate), so the order is taken anew here
                    // rather than kept sorted.
                    var last = _buffer.Aggregate((a, b) => _pairComparer.Compare(b, a) > 0 ? b : a);
                    _buffer.Remove(last.Key);
                }
                _buffer[key] = value;
            }
        }
    }
}
