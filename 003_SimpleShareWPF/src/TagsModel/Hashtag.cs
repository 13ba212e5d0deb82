using SimpleShareWPF.Helpers;
using SimpleShareWPF.SearchProvider;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SimpleShareWPF.TagsModel
{
    /// <summary>
    /// A tag string that adds itself to the shared hashTagDataSet when constructed, so every new
    /// instance enters that cache.
    /// </summary>
    public class Hashtag : IEquatable<Hashtag>
    {
        public string hashTag { get; set; }
        public Hashtag(string tag)
        {
            this.hashTag = tag;
            hashTagDataSet.Add(this);
        }
        /// <summary>
        /// Static fields initialize in textual order, so comparer must stay above hashTagDataSet,
        /// which GetDataSet builds from it.
        /// </summary>
        public static HashtagEqualityComparer comparer = new HashtagEqualityComparer();
        public static HashtagDataset hashTagDataSet = GetDataSet();

        public override string ToString()
        {
            return this.hashTag;
        }
        /// <summary>
        /// This override compares case-sensitively, unlike Equals(Hashtag) and
        /// HashtagEqualityComparer.
        /// </summary>
        public override bool Equals(object obj)
        {
            return (obj is Hashtag) && ((Hashtag)obj).hashTag.Equals(this.hashTag);
        }
        private static HashtagDataset GetDataSet()
        {
            if (comparer != null)
            {
                comparer = new HashtagEqualityComparer();
            }
            return new HashtagDataset(comparer);
        }

        public bool Equals(Hashtag other)
        {
            return other != null && !String.IsNullOrEmpty(other.hashTag) &&
                other.hashTag.Equals(this.hashTag, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Keeps the text between the first and last double quote of each comma-separated item:
        /// "\"a\",\"b\"" gives "a,b". An item without quotes throws; the error is logged and the
        /// tags built so far are returned.
        /// </summary>
        public static string GetFormattedTagsString(string tagsResponse)
        {
            string tags = string.Empty;
            try
            {
                if (!String.IsNullOrEmpty(tagsResponse) && tagsResponse.Length > 0)
                {
                    string[] items = tagsResponse.Split(',');
                    if (items != null && items.Length > 0)
                    {
                        for (int i = 0; i < items.Length; i++)
                        {
                            tags += items[i].Substring(items[i].IndexOf("\"") + 1, items[i].LastIndexOf("\"") - items[i].IndexOf("\"") - 1);
                            if (i < items.Length - 1)
                            {
                                tags += ",";
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("GetFormattedTagsString tagsResponse:" + tagsResponse + " ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
            return tags;
        }
    }

    public class HashtagEqualityComparer : IEqualityComparer<Hashtag>
    {
        /// <summary>
        /// A null or empty x is never equal, not even to itself.
        /// </summary>
        public bool Equals(Hashtag x, Hashtag y)
        {
            return x != null && y != null && !String.IsNullOrEmpty(x.hashTag) &&
                x.hashTag.Equals(y.hashTag, StringComparison.InvariantCultureIgnoreCase);
        }
        public int GetHashCode(Hashtag obj)
        {
            // Uses the same case-insensitive rule as Equals, so "Tag" and "tag" hash alike.
            return (obj != null) ? StringComparer.InvariantCultureIgnoreCase.GetHashCode(obj.hashTag) : 0;
        }
    }
    public class HashtagDataset : LeastRecentlyUsedSearchDataCache<Hashtag, HashtagEqualityComparer>
    {
        private HashtagEqualityComparer comparer;
        public HashtagDataset(HashtagEqualityComparer comparer)
            : base(comparer)
        {
            this.comparer = comparer;
        }

        public Hashtag Add(Hashtag tag)
        {
            return AddToDataset(tag, comparer);
        }

        public void AddRange(IEnumerable<Hashtag> tags)
        {
            AddToDataset(tags, comparer);
        }

        public void Clear()
        {
            ClearDataset();
        }

        public IEnumerable<Hashtag> GetAllTags()
        {
            return GetDataSet();
        }
        public IEnumerable<string> GetAllTagsString()
        {
            IEnumerable<Hashtag> dataSet = GetDataSet();
            if (dataSet != null && dataSet.Count() > 0)
                return dataSet.Select(x => x.ToString());
            // Returns null, not an empty sequence, when there are no tags.
            return null;
        }
        public List<Hashtag> GetTagsStartingWith(string searchString)
        {
            return SearchDatasetByString(searchString);
        }

        /// <summary>
        /// Splits each string on commas and removes case-insensitive duplicates before one
        /// AddRange. Items are not trimmed, so " a" and "a" stay distinct. Each new Hashtag also
        /// adds itself to Hashtag.hashTagDataSet.
        /// </summary>
        public void Initialize(List<string> tags)
        {
            List<Hashtag> hashtags = new List<Hashtag>();
            HashSet<Hashtag> list = new HashSet<Hashtag>(comparer);
            if (tags != null && tags.Count > 0)
            {
                foreach (var str in tags)
                {
                    if (!String.IsNullOrEmpty(str))
                    {
                        var strList = str.Split(',');
                        foreach (var item in strList)
                        {
                            list.Add(new Hashtag(item));
                        }
                    }
                }
                AddRange(list);
            }
        }
    }
}
