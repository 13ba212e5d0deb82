using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SimpleShareWPF.TagsModel;
using Xunit;

namespace SimpleShare.Tests
{
    /// <summary>The history's tags (Hashtag) and the least recently used search cache under them.</summary>
    public class HistoryTests
    {
        private static HashtagDataset NewDataset(int capacity = 500)
        {
            var dataset = new HashtagDataset(new HashtagEqualityComparer());
            dataset.Capacity = capacity;
            return dataset;
        }

        private static string[] Tags(HashtagDataset dataset)
        {
            return dataset.GetAllTags().Select(x => x.ToString()).OrderBy(x => x).ToArray();
        }

        [Fact]
        public void TagsAreEqualIgnoringCaseButNeverWhenEmpty()
        {
            Assert.True(new Hashtag("Tutorial").Equals(new Hashtag("tutorial")));
            Assert.False(new Hashtag("Tutorial").Equals(new Hashtag("Tutorials")));
            // Empty tags are never equal, not even to each other.
            Assert.False(Hashtag.comparer.Equals(new Hashtag(""), new Hashtag("")));
        }

        [Fact]
        public void ReAddingATagInOtherCaseKeepsOneEntry()
        {
            var dataset = NewDataset();
            dataset.Add(new Hashtag("Flying"));

            // Re-adding in another case returns an entry and keeps the first spelling.
            Assert.NotNull(dataset.Add(new Hashtag("flying")));
            Assert.Equal(new[] { "Flying" }, Tags(dataset));
        }

        [Fact]
        public void InitializeSplitsTheRowsTagsAndDropsRepeats()
        {
            var dataset = NewDataset();
            // Rows are comma-separated tags, null rows are skipped, and "Test" is dropped as a
            // repeat of "test".
            dataset.Initialize(new List<string> { "test,mashup", null, "Test,demo" });

            Assert.Equal(new[] { "demo", "mashup", "test" }, Tags(dataset));
        }

        [Fact]
        public void SearchMatchesTheStartOfTagsIgnoringCase()
        {
            var dataset = NewDataset();
            dataset.Initialize(new List<string> { "Tutorial,tutor,mashup" });

            Assert.Equal(new[] { "tutor", "Tutorial" }, dataset.GetTagsStartingWith("TUT").Select(x => x.ToString()).OrderBy(x => x.Length));
            // Only the start of a tag matches, and no match gives null rather than an empty list.
            Assert.Null(dataset.GetTagsStartingWith("torial"));
        }

        [Fact]
        public void RemoveHitsPresentTagsAndMissesOthers()
        {
            var dataset = NewDataset();
            dataset.Add(new Hashtag("demo"));

            Assert.False(dataset.RemoveFromDataset(new Hashtag("other"), Hashtag.comparer));
            Assert.True(dataset.RemoveFromDataset(new Hashtag("DEMO"), Hashtag.comparer));
            Assert.Empty(Tags(dataset));
        }

        [Fact]
        public void AFullCacheEvictsTheLeastRecentlyUsedTag()
        {
            var dataset = NewDataset(3);
            dataset.Add(new Hashtag("a"));
            // The pauses give each Add a later use time, so the recency order is unambiguous.
            Thread.Sleep(5);
            dataset.Add(new Hashtag("b"));
            Thread.Sleep(5);
            // Re-adding "a" makes it the most recent, so at capacity 3 "d" evicts "b", not "a".
            dataset.Add(new Hashtag("a"));
            Thread.Sleep(5);
            dataset.Add(new Hashtag("c"));
            Thread.Sleep(5);
            dataset.Add(new Hashtag("d"));

            Assert.Equal(new[] { "a", "c", "d" }, Tags(dataset));
        }

        [Fact]
        public void ABatchLargerThanTheCapacityReplacesTheCache()
        {
            var dataset = NewDataset(2);
            dataset.Add(new Hashtag("old"));
            // Three tags against a capacity of 2 replace everything, and all three are kept, more
            // than the capacity.
            dataset.AddRange(new[] { new Hashtag("x"), new Hashtag("y"), new Hashtag("z") });

            Assert.Equal(new[] { "x", "y", "z" }, Tags(dataset));
        }
    }
}
