/*
 * Keeps a bounded set of items, each stamped with the UTC tick count of its latest add, and finds
 * items whose ToString starts with a given prefix. Both add methods first call CheckForOverFlow,
 * which either empties the set or evicts the oldest stamps through RemoveFromDataset so the new
 * items fit under Capacity. Re-adding an item already present only refreshes its stamp.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SimpleShareWPF.SearchProvider
{
    public abstract class LeastRecentlyUsedSearchDataCache<T, TEqualityComparer> : ISearchDataProvider<T, TEqualityComparer>
      where TEqualityComparer : IEqualityComparer<T>
    {
        /// <summary>
        /// Maps each item to the UtcNow ticks of its latest add; a smaller value means older, which
        /// is the order eviction uses.
        /// </summary>
        private Dictionary<T, long> data;
        public TEqualityComparer comparer;
        public Int32 Capacity = 500;
        public LeastRecentlyUsedSearchDataCache(TEqualityComparer comparer)
        {
            // The supplied comparer decides key equality and hashing for every lookup and removal
            // on this dictionary.
            data = new Dictionary<T, long>(comparer);
        }

        public T AddToDataset(T obj, TEqualityComparer comparer)
        {
            try
            {
                // Room is made before the insert, so the count stays at or below Capacity
                // afterwards.
                CheckForOverFlow(comparer);

                if (data.Keys != null && data.Keys.Contains(obj, comparer))
                {
                    // Update the timestamp only if found existing
                    var timestamp = data[obj];
                    data[obj] = System.DateTime.UtcNow.Ticks;
                    return obj;
                }
                else  // Fresh item
                {
                    data.Add(obj, System.DateTime.UtcNow.Ticks);
                    return obj;
                }
            }
            catch
            {
                // Any exception during the add is reported as default(T) rather than thrown to the
                // caller.
                return default(T);
            }
        }

        public  void AddToDataset(IEnumerable<T> items, TEqualityComparer comparer)
        {
            try
            {
                if (items != null && items.Count() > 0)
                {
                    // The whole batch count is reserved up front, including items that turn out to
                    // be present already and only get a new stamp.
                    CheckForOverFlow(comparer, items.Count());
                    foreach (T obj in items)
                    {

                        if (data.Keys != null && data.Keys.Contains(obj, comparer))
                        {
                            // Update the timestamp only if found existing
                            data[obj] = System.DateTime.UtcNow.Ticks;
                            continue;
                        }
                        else  // Fresh item
                        {
                            data.Add(obj, System.DateTime.UtcNow.Ticks);
                            continue;
                        }
                    }
                }
            }
            catch
            { }
        }

        public void CheckForOverFlow(TEqualityComparer comparer, Int32 itemsToBeAdded = 1)
        {
            // Check if original data is Overflowing
            if (data != null && data.Count + itemsToBeAdded > Capacity)
            {
                // A batch larger than Capacity cannot fit even in an empty cache, so everything is
                // dropped instead of evicting part of it.
                if(itemsToBeAdded > Capacity)
                {
                    // Just Delete the entire cache
                    ClearDataset();
                    return;
                }
                // With Capacity 500 and 495 entries, adding 10 gives |500 - 495 - 10| = 5, so the
                // five oldest entries go and the batch fits exactly.
                var purgeCounter = Math.Abs(Capacity - data.Count - itemsToBeAdded);
                // Ascending ticks put the oldest entries first; ToList takes a snapshot so the
                // removals below do not change the sequence being read.
                var keysToPurge = data.OrderBy(x => x.Value).Take(purgeCounter).ToList();
                for(var index = 0; index<purgeCounter; index++)
                {
                    RemoveFromDataset(keysToPurge.ElementAtOrDefault(index).Key, comparer);
                }
            }
        }

        public bool RemoveFromDataset(T obj, TEqualityComparer comparer)
        {
            if (data != null && data.Keys != null && data.Keys.Contains(obj, comparer))
            {
                data.Remove(obj);
                return true;
            }
            return false;
        }

        public void ClearDataset()
        {
            // A fresh dictionary built from the old one's Comparer keeps the same equality rules
            // after clearing.
            data = data != null ? new Dictionary<T, long>(data.Comparer) : new Dictionary<T, long>();
        }

        public IEnumerable<T> GetDataSet()
        {
            if (data != null)
            {
                return (IEnumerable<T>)data.Keys;
            }
            return null;
        }

        public List<T> SearchDatasetByString(string s)
        {
            // List out all the subset that matches with the given string
            if (data != null)
            {
                var dic = data.ToList();
                // Matching is a case-insensitive, invariant-culture prefix test on each key's
                // ToString.
                var intermediateList = dic.Where(x => x.Key.ToString().StartsWith(s, StringComparison.InvariantCultureIgnoreCase));
                if (intermediateList != null && intermediateList.Count() > 0)
                {
                    var finalList = intermediateList.Select(x => x.Key).ToList();
                    if (finalList != null)
                        return finalList.ToList();
                }
            }
            // Returns null, not an empty list, when nothing matches.
            return null;
        }
    }
}
