/*
 * Lazily loads values by key, keeps each one for a fixed length of time, and reloads it once it
 * expires. The indexer asks FetchValue for a live entry. On a miss or an expired entry it calls
 * the overridable GetValue, stores the result through Add with the current time, and returns it.
 * Expired entries are never removed, only replaced when their key is added again.
 */
using System;
using System.Collections.Generic;

namespace JALLELIX
{
    /// <summary>
    /// Generic cache.
    /// </summary>
    public abstract class Cache<K,V>
    {
        #region Private Classes
        class CacheEntry
        {
            public DateTime CreateDate;
            public V Value;
        };
        #endregion
        #region Constructor
        protected Cache(TimeSpan cacheLength)
        {
            this.cacheLength = cacheLength;
            values = new Dictionary<K,CacheEntry>();
        }
        #endregion
        #region Method FetchValue
        CacheEntry FetchValue(K key)
        {
            CacheEntry cachedValue = null;
            if ( values.TryGetValue(key, out cachedValue) ) {
                // Check expiration
                if ( cachedValue.CreateDate.Add(cacheLength) < DateTime.Now ) {
                    return null;
                }
            }
            return cachedValue;
        }
        #endregion

        protected bool ThrowExceptionOnNotFound 
        {
            get { return throwExceptionOnNotFound; }
            set { throwExceptionOnNotFound = value; }
        }

        #region Method Contains
        public bool Contains(K key)
        {
            return FetchValue(key) != null;
        }
        #endregion
        #region Method Add
        public void Add(K key, V value)
        {
            var entry = new CacheEntry();
            entry.Value = value;
            entry.CreateDate = DateTime.Now;
            values[key] = entry;
        }
        #endregion
        #region Indexed Property This
        public V this[K key]
        {
            get
            {
                if ( key == null ) 
                    throw new ArgumentNullException("key");
                // Fetch cached value
                CacheEntry cachedValue = FetchValue(key);
                if ( cachedValue == null ) {
                    // Get value
                    V value = GetValue(key);
                    // When the flag is off, a null result is still cached, so later reads return
                    // null until it expires instead of calling GetValue again.
                    if ( value == null )
                        if ( throwExceptionOnNotFound ) 
                            throw new InvalidOperationException("Value not found");
                    // Cache value
                    Add(key, value);
                    // Add returns nothing, so the new entry is read back from the dictionary.
                    cachedValue = values[key];
                }
                return cachedValue.Value;
            }
        }

        #endregion
        #region Method GetValue
        /// <summary>
        /// Overload GetValue to return custom cacheable value.
        /// </summary>
        /// <returns></returns>
        protected virtual V GetValue(K key)
        {
            return default(V);
        }
        #endregion





        #region protected or private members
        Dictionary<K,CacheEntry> values;
        TimeSpan cacheLength;
        bool throwExceptionOnNotFound = true;
        #endregion //End of protected or private members
    }
}
