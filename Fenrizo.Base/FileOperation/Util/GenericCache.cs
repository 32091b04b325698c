/*
 * Wraps a Dictionary in a ReaderWriterLock so that many threads can read at once while Add and
 * Clear take exclusive access. Every lock request waits at most 100 ms, and a timeout makes
 * ReaderWriterLock throw instead of waiting. Add refuses duplicate keys by throwing
 * IndexOutOfRangeException after the lock is released. Count and the empty-cache shortcuts read
 * the dictionary's count without taking the lock.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Fenrizo.Base.FileOperation.Util
{
    public class GenericCache<TKey, TValue>
    {
        private Dictionary<TKey, TValue> dictionary = new Dictionary<TKey, TValue>();

        private ReaderWriterLock rwLock = new ReaderWriterLock();
        /// <summary>
        /// The timeout applies to every acquire. If it elapses, the acquire throws before the try
        /// block is entered, so no release runs for a lock that was never held.
        /// </summary>
        private readonly TimeSpan lockTimeOut = TimeSpan.FromMilliseconds(100);



        public void Add(TKey key, TValue value)
        {
            bool throwException = false;
            rwLock.AcquireWriterLock(lockTimeOut);
            try
            {
                if (!(dictionary.ContainsKey(key)))
                    dictionary.Add(key, value);
                else
                    throwException = true;
            }
            finally
            {
                rwLock.ReleaseWriterLock();
            }

            // The exception is raised only after the finally block has released the writer lock. A
            // duplicate key therefore never leaves the lock held.
            if (throwException)
                throw new IndexOutOfRangeException();
        }


        /// <summary>
        /// Returns false with value set to default(TValue) when the key is absent, following
        /// Dictionary.TryGetValue.
        /// </summary>
        public bool TryGetValue(TKey key, out TValue value)
        {
            rwLock.AcquireReaderLock(lockTimeOut);
            bool flag;
            try
            {
                flag = dictionary.TryGetValue(key, out value);
            }
            finally
            {
                rwLock.ReleaseReaderLock();
            }
            return flag;
        }


        /// <summary>
        /// An empty cache returns at once without taking the writer lock.
        /// </summary>
        public void Clear()
        {
            if (dictionary.Count > 0)
            {
                rwLock.AcquireWriterLock(lockTimeOut);
                try
                {
                    dictionary.Clear();
                }
                finally
                {
                    rwLock.ReleaseWriterLock();
                }
            }
        }


        public bool ContainsKey(TKey key)
        {
            // Returns false for an empty cache without taking the reader lock.
            if (dictionary.Count <= 0)
            {
                return false;
            }
            rwLock.AcquireReaderLock(lockTimeOut);
            bool flag;
            try
            {
                flag = dictionary.ContainsKey(key);
            }
            finally
            {
                rwLock.ReleaseReaderLock();
            }
            return flag;
        }


        public int Count
        {
            get
            {
                return dictionary.Count;
            }
        }
    }
}
