/*
 * File-selection page for a JSON destination: it offers .json and .jsonl files, prefers .jsonl,
 * and opens them for writing. On refresh it shows the resolved path from the item's
 * JsonWriterOptions. When the user picks a path, PostProcessFilePathSet copies its UNC form into
 * the item's FilePath.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.DataTransfer.Models;
using JsonWriterOptions = Selmerel.DataTransfer.Models.JsonWriterOptions;

namespace Selmerel.Controls
{
    public class PageFileJsonDestinationControlWPF : PageFileControlWPF
    {
        /// <summary>
        /// This is null when Action is not a JSON destination, and both overrides then do nothing.
        /// </summary>
        private DataflowItemDataDestinationJson _CurrentItem => Action as DataflowItemDataDestinationJson;
        public override FileUsage FileUsage => FileUsage.Write;

        private bool _ModifiedByRfresh { get; set; }

        public override bool FirstRowContainsHeaders => false;

        public PageFileJsonDestinationControlWPF()
        {
            InitializeComponent();
            FileTypes = new[] { FileType.Json, FileType.Jsonl };
            PriorityFileType = FileType.Jsonl;
            FileUsage = FileUsage.Write;
        }

        protected override void RefreshView()
        {
            base.RefreshView();

            // An item with no file path keeps whatever path the base refresh showed.
            if (_CurrentItem == null || string.IsNullOrEmpty(_CurrentItem?.FilePath)) return;

            _ModifiedByRfresh = true;
            // The page shows FilePathResolved from the writer options, not the raw FilePath
            // string.
            FilePath = ((JsonWriterOptions)_CurrentItem.Layout.WriterOptions).FilePathResolved;
            _ModifiedByRfresh = false;
        }

        public void Refresh()
        {
            RefreshView();
        }

        protected override void PostProcessFilePathSet()
        {
            // An empty UNC path is ignored, so the item keeps its previous path.
            if (_CurrentItem == null || string.IsNullOrEmpty(FilePath.UncPath)) return;
            _CurrentItem.FilePath = FilePath.UncPath;
        }
    }
}
