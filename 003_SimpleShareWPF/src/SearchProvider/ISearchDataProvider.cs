using System.Collections.Generic;

namespace SimpleShareWPF.SearchProvider
{
    /// <summary>
    /// A searchable set of items, compared with TEqualityComparer; LeastRecentlyUsedSearchDataCache
    /// implements it for the tags that the history and the rename-and-tag window search.
    /// </summary>
    public interface ISearchDataProvider<T, TEqualityComparer>
      where TEqualityComparer : IEqualityComparer<T>
    {
        T AddToDataset(T obj, TEqualityComparer comparer);
        void AddToDataset(IEnumerable<T> items, TEqualityComparer comparer);
        bool RemoveFromDataset(T obj, TEqualityComparer comparer);
        void ClearDataset();
        IEnumerable<T> GetDataSet();
        List<T> SearchDatasetByString(string s);
    }
}
