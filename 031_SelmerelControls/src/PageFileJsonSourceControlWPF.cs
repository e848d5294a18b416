/*
 * File-selection page for a JSON source: it offers .json and .jsonl files, prefers .jsonl, and
 * opens them for reading. FilePathCurrent reads and writes FilePathResolved on the item's
 * JsonLayout reader options. Refresh shows that path. When the user picks a path, the item is
 * marked for a meta rebuild and its FilePath is updated, and JsonSourceLayoutWPF.ActionChanged
 * later acts on both.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Controls
{
    public class PageFileJsonSourceControlWPF : PageFileControlWPF
    {
        private DataflowItemDataSourceJson _CurrentItem => Action as DataflowItemDataSourceJson;
        /// <summary>
        /// Both accessors cast the item's Layout to JsonLayout, so they need a current JSON source
        /// item.
        /// </summary>
        public FilePath FilePathCurrent
        {
            get => ((JsonLayout)_CurrentItem.Layout).ReaderOptions.FilePathResolved;
            set => ((JsonLayout)_CurrentItem.Layout).ReaderOptions.FilePathResolved = value;
        }
        public PageFileJsonSourceControlWPF()
        {
            InitializeComponent();
            FileTypes = new[] { FileType.Json, FileType.Jsonl };
            PriorityFileType = FileType.Jsonl;
            FileUsage = FileUsage.Read;
        }

        private bool _ModifiedByRfresh { get; set; }

        public void Refresh()
        {
            RefreshView();
        }

        protected override void RefreshView()
        {
            base.RefreshView();

            // An item with no file path keeps the path the base refresh showed.
            if (_CurrentItem == null || string.IsNullOrEmpty(_CurrentItem?.FilePath)) return;

            _ModifiedByRfresh = true;
            FilePath = FilePathCurrent;

            _ModifiedByRfresh = false;
        }

        public override bool FirstRowContainsHeaders => false;

        protected override void PostProcessFilePathSet()
        {
            if (_CurrentItem == null || string.IsNullOrEmpty(FilePath.UncPath)) return;
            // Setting the flag makes JsonSourceLayoutWPF rebuild the layout from the new file on
            // its next ActionChanged.
            _CurrentItem._MetaNeedsRebuild = true;
            _CurrentItem.FilePath = FilePath.UncPath;
        }
        
    }
}
