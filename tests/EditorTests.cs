using System.Linq;
using SimpleShareWPF.RenameAndTagging;
using Xunit;

namespace SimpleShare.Tests
{
    /// <summary>The name-and-tags step of save and share (RenameAndTaggingViewModel).</summary>
    public class EditorTests
    {
        [Fact]
        public void TypedTagsAreTrimmedWithoutEmptyEntriesOrRepeats()
        {
            // Each tag is trimmed, empty entries are dropped and "Demo" is dropped as a repeat of
            // "demo" ignoring case, keeping the first spelling.
            var viewModel = new RenameAndTaggingViewModel { TagsString = " demo, flying,,Demo , " };

            Assert.Equal(new[] { "demo", "flying" }, viewModel.GetTagsList().Select(x => x.ToString()).ToArray());
        }

        [Fact]
        public void SaveIsRefusedWithoutANameOrWhileARequestRuns()
        {
            // A name of only spaces counts as no name.
            var viewModel = new RenameAndTaggingViewModel { FileName = "  " };
            Assert.False(viewModel.SaveCommand.CanExecute(null));

            viewModel.FileName = "capture";
            viewModel.IsLoading = true;
            Assert.False(viewModel.SaveCommand.CanExecute(null));

            viewModel.IsLoading = false;
            Assert.True(viewModel.SaveCommand.CanExecute(null));
        }
    }
}
