/*
 * Fixed-capacity key-value cache that evicts the entry least recently written or passed to Read. A
 * dictionary gives lookup by key and a sorted set orders the same entries by age, then key; every
 * accessor holds one lock so both stay in step, each dictionary entry appearing exactly once in
 * the set. Only Read and CacheValue refresh an entry's age.
 */
using System;
using System.Collections.Generic;

namespace Intel.Calnotor.Pinning.ShellExt
{
    internal class CacheBuffer<Key, Value> where Key : IComparable
    {
        private int _cacheCapacity;
        private Dictionary<Key, AgeKeyValue> _cache;
        /// <summary>
        /// Min of this set is the oldest entry, the next to evict.
        /// </summary>
        private SortedSet<AgeKeyValue> _ageQueue;
        private object _cacheLock = new object();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="recordCapacity"></param>
        public CacheBuffer(int recordCapacity)
        {
            _cacheCapacity = recordCapacity;
            _cache = new Dictionary<Key, AgeKeyValue>(recordCapacity);
            _ageQueue = new SortedSet<AgeKeyValue>();
        }

        /// <summary>
        /// Checks if record exist
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool ContainsKey(Key key)
        {
            lock (_cacheLock)
            {
                return _cache.ContainsKey(key);
            }
        }

        /// <summary>
        /// Tries to read, returns false if cache miss
        /// </summary>
        /// <param name="key"></param>
        /// <param name="val"></param>
        /// <returns></returns>
        public bool TryRead(Key key, out Value val)
        {
            lock (_cacheLock)
            {
                // Unlike Read, a hit here leaves the entry's age alone, so it does not protect the
                // entry from eviction.
                if (_cache.ContainsKey(key))
                {
                    val = _cache[key].Value;
                    return true;
                }
            }
            val = default(Value);
            return false;
        }

        /// <summary>
        /// Reads data from the cache, by value if exist, or default value (not cached)
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public Value Read(Key key)
        {
            lock (_cacheLock)
            {
                if (this._cache.ContainsKey(key))
                {
                    // The entry must leave the set before its Age changes, because the set locates
                    // entries by comparing Age; changing it in place would leave Remove unable to
                    // find it and break the ordering.
                    _ageQueue.Remove(_cache[key]);
                    _cache[key].Age = DateTime.Now;
                    _ageQueue.Add(_cache[key]);
                    return _cache[key].Value;
                }
                else
                {
                    return default(Value);
                }
            }
        }

        /// <summary>
        /// Writed late to cache
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void CacheValue(Key key, Value value)
        {
            lock (_cacheLock)
            {
                // Rewriting an existing key never evicts; the old entry leaves the set and is
                // replaced below by a new one with a fresh age.
                if (this._cache.ContainsKey(key))
                {
                    _ageQueue.Remove(_cache[key]);
                }
                else if (this._cache.Count >= _cacheCapacity)
                {
                    // Example with capacity 2: write A, write B, Read A, then write C; B now has
                    // the oldest age, so B is evicted.
                    AgeKeyValue oldest = _ageQueue.Min;
                    _ageQueue.Remove(oldest);
                    _cache.Remove(oldest.Key);
                }

                AgeKeyValue kv = new AgeKeyValue(key, value);
                _cache[key] = kv;
                _ageQueue.Add(kv);
            }
        }

        /// <summary>
        /// Invalidates whole cache
        /// </summary>
        public void InvalidateCache()
        {
            lock (_cacheLock)
            {
                this._cache.Clear();
                this._ageQueue.Clear();
            }
        }

        /// <summary>
        /// Invalidate one record
        /// </summary>
        /// <param name="key"></param>
        public void InvalidateCache(Key key)
        {
            lock (_cacheLock)
            {
                if (this._cache.ContainsKey(key))
                {
                    this._ageQueue.Remove(_cache[key]);
                    this._cache.Remove(key);
                }
            }
        }

        class AgeKeyValue : IComparable
        {
            public DateTime Age;
            public Key Key;
            public Value Value;

            public AgeKeyValue(Key key, Value value)
            {
                Age = DateTime.Now;
                this.Key = key;
                this.Value = value;
            }
            public int CompareTo(object obj)
            {
                AgeKeyValue akv = obj as AgeKeyValue;
                if (akv == null)
                    throw new ArgumentException("Given object for comparison is not an AgeKeyValue object");

                // Key breaks ties between entries stamped with the same DateTime.Now value;
                // without it they would compare equal and the set would reject the second one,
                // hence the IComparable constraint on Key.
                int result = this.Age.CompareTo(akv.Age);
                if (result != 0) return result;

                return this.Key.CompareTo(akv.Key);
            }
        }
    }
}
