using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using SimpleShareWPF.TagsModel;

namespace SimpleShareWPF.RenameAndTagging
{
    /// <summary>
    /// Name and tags that the rename and tagging window edits. The caller does the saving: Save
    /// raises SaveChanges, and the caller sets IsLoading while its requests run.
    /// </summary>
    public class RenameAndTaggingViewModel : INotifyPropertyChanged
    {
        public delegate void SaveChangesEventHandler();
        public event SaveChangesEventHandler SaveChanges;
        public event PropertyChangedEventHandler PropertyChanged;

        private string fileName = string.Empty;
        private string tagsString = string.Empty;
        private bool isLoading;
        private RelayCommand saveCommand;

        /// <summary>
        /// File name without its extension.
        /// </summary>
        public string FileName
        {
            get { return fileName; }
            set { fileName = value; NotifyPropertyChanged(); }
        }

        /// <summary>
        /// Tags as one comma-separated string.
        /// </summary>
        public string TagsString
        {
            get { return tagsString; }
            set { tagsString = value; NotifyPropertyChanged(); }
        }

        public bool IsLoading
        {
            get { return isLoading; }
            set { isLoading = value; NotifyPropertyChanged(); }
        }

        /// <summary>
        /// Save can run only with a name and while no request is pending.
        /// </summary>
        public ICommand SaveCommand
        {
            get
            {
                return saveCommand ?? (saveCommand = new RelayCommand(param => SaveChanges?.Invoke(),
                    param => !IsLoading && !string.IsNullOrWhiteSpace(FileName)));
            }
        }

        /// <summary>
        /// The tags typed as "a, b,,A" give a and b: entries are trimmed, empty ones dropped and
        /// repeats (ignoring case) kept once.
        /// </summary>
        public IEnumerable<Hashtag> GetTagsList()
        {
            return (TagsString ?? string.Empty).Split(',')
                .Select(x => x.Trim())
                .Where(x => x.Length > 0)
                .Distinct(StringComparer.InvariantCultureIgnoreCase)
                .Select(x => new Hashtag(x))
                .ToList();
        }

        public void NotifyPropertyChanged([CallerMemberName] string property = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
        }
    }
}
