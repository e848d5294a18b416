/*
 * Edits the caching and incremental-transfer settings of one virtual data model entity. Changes
 * are made on a clone of the entity's cache info, held by the document as
 * CurrentlyEditingCacheInfo and read back through _CurrentInstnce. RefreshView creates that clone
 * if needed, picks a default schedule, fills the combos and sets selections while
 * _ModifiedByRefresh is set, so the change handlers ignore those programmatic updates. After that,
 * each control's handler writes its value straight onto the clone. The schedule list is read from
 * the project's schedule files once and cached in _Schedules.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.TransferControls;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.Controls
{
    public partial class DataModelCachePropertiesWPF : BaseDataFlowItemEditorControlWPF
    {
        /// <summary>
        /// Cache filled by ScheduleFiles; GetItemIndex searches it, so it stays null until
        /// LoadCombos has run.
        /// </summary>
        List<FileComboItem> _Schedules;

        public DataModelCachePropertiesWPF()
        {
            InitializeComponent();

            CdcFilePathControl.AllowFileEdit = true;
            CdcFilePathControl.AllowSkinning = true;
            CdcFilePathControl.ApplyControlFormatting = false;
            CdcFilePathControl.Description = "Cdc Directory";
            CdcFilePathControl.FileContextProvider = null;
            CdcFilePathControl.DirectoryDefaultTag = "GeneralDirectory";
            CdcFilePathControl.FileContext = null;
            CdcFilePathControl.FilePathLabelText = "Path:";
            CdcFilePathControl.FileTypes = [FileType.UncDirectory];
            CdcFilePathControl.FileUsage = FileUsage.Read;
            CdcFilePathControl.IsDirectory = true;
            CdcFilePathControl.Name = "CdcFilePathControl";
            CdcFilePathControl.TabIndex = 7;
            CdcFilePathControl.FilePathChanged += CdcFilePathControl_FilePathChanged;
            comboBoxIncrementalSchedule.SelectionChanged += comboBoxIncrementalSchedule_SelectedIndexChanged;
            comboBoxIncrementalField.SelectionChanged += comboBoxIncrementalField_SelectedIndexChanged;

            // Both Checked and Unchecked use one handler, which reads the checkbox's current state
            // instead of relying on which event fired.
            checkBoxUseIncrementalTransfer.Checked += checkBoxUseIncrementalTransfer_CheckedChanged;
            checkBoxUseIncrementalTransfer.Unchecked += checkBoxUseIncrementalTransfer_CheckedChanged;
        }

        /// <summary>
        /// Read from the document on every access and cast directly, so it requires the document to
        /// be a DataModelDocumentVirtual.
        /// </summary>
        VirtualDataModelEntityInfo _CurrentInstnce =>
            ((DataModelDocumentVirtual)DesignerContext.Document).CurrentlyEditingCacheInfo;

        List<FileComboItem> ScheduleFiles
        {
            get
            {
                if (_Schedules != null) return _Schedules;

                // The cache is assigned before the search, so a null search result leaves an empty
                // cached list that later calls return without searching again.
                this._Schedules = new List<FileComboItem>();

                var objectPaths = JaldaLinContext.Client.ProjectController?.FindFilesForExtension(FileTypesExtensionMethods.GetExtention(FileType.Schedule));
                if (objectPaths == null) return [];

                var documentFilePath = DesignerContext.Document.Name;

                // Files are sorted by file name without extension; each is loaded so its
                // Description can label it, and the name is used when the description is empty.
                var sharedResourceFilePaths = objectPaths.OrderBy(file => Path.GetFileNameWithoutExtension(file.Path));
                foreach (var schedule in sharedResourceFilePaths)
                {
                    var name = Path.GetFileNameWithoutExtension(schedule.Path);
                    // The relative path is taken against the document's name, and GetItemIndex
                    // later matches on it.
                    var relativePath = FilePath.GetRelativePath(schedule.Path, documentFilePath);
                    var namedSchedule = (new ScheduleDocumentPersister()).LoadXmlFromFile(schedule.Path);

                    var description = string.IsNullOrEmpty(namedSchedule.Description) ? name : namedSchedule.Description;
                    var newSchedule = new SharedResourceFilePath(schedule) { RelativePath = relativePath };
                    _Schedules.Add(new FileComboItem(description, newSchedule));
                }
                return _Schedules;
            }
        }

        protected override void RefreshView()
        {
            _ModifiedByRefresh = true;

            if (Action is not DataflowItemDataBase) return;

            SharedResourceFilePath GetDefaultSchedule()
            {
                var allScheduleFiles = JaldaLinContext.Client.ProjectController
                    ?.FindFilesForExtension(FileTypesExtensionMethods.GetExtention(FileType.Schedule));

                if (allScheduleFiles == null)
                {
                    return null;
                }

                return allScheduleFiles.FirstOrDefault();
            }

            if (DesignerContext.Document is DataModelDocumentVirtual doc)
            {
                // The clone is made only when nothing is being edited yet, so a refresh keeps
                // edits already made to the current clone.
                doc.CurrentlyEditingCacheInfo ??= (VirtualDataModelEntityInfo)doc.GetCacheInfo(Action.Name).Clone();

                // When no schedule is set, the first schedule file found becomes the default; it
                // stays null if the project controller returns no files.
                _CurrentInstnce.TransferScheduleFilePath ??= GetDefaultSchedule();
            }

            checkBoxUseIncrementalTransfer.IsChecked = _CurrentInstnce.UseIncrementalTransfer;

            HandleEnableDisable();

            // LoadCombos must run before GetItemIndex, because reading ScheduleFiles there fills
            // _Schedules, which GetItemIndex searches.
            LoadCombos();

            comboBoxIncrementalField.SelectedIndex = GetIncrementalFieldItemIndex(_CurrentInstnce.IncrementalTransferFieldName);
            // Positions in _Schedules are used as positions in the combo's items, so both lists
            // must keep the same order.
            comboBoxIncrementalSchedule.SelectedIndex = GetItemIndex(_CurrentInstnce.TransferScheduleFilePath);
            if (!string.IsNullOrWhiteSpace(_CurrentInstnce?.IncrementalScheduleDirectory?.UncPath))
            {
                CdcFilePathControl.FilePath = new FilePath(_CurrentInstnce.IncrementalScheduleDirectory);
            }


            _ModifiedByRefresh = false;
        }

        private void LoadCombos()
        {
            comboBoxIncrementalSchedule.ItemsSource = ScheduleFiles.CloneWithXmlSerialization(false);
            comboBoxIncrementalSchedule.DisplayMemberPath = nameof(FileComboItem.Name);
            comboBoxIncrementalSchedule.SelectedValuePath = nameof(FileComboItem.Value);
            comboBoxIncrementalField.ItemsSource = _CurrentInstnce.DbLayout.Fields.GetNames();
        }

        private int GetIncrementalFieldItemIndex(string field)
        {
            var list = _CurrentInstnce.DbLayout.Fields.GetNames();
            for (int i = 0; i < list.Count; i++)
            {
                // Exact, case-sensitive match, so with names [Id, Modified] the field "Modified"
                // gives 1 and an unknown name gives -1, which leaves the combo unselected.
                if (list[i] == field)
                {
                    return i;
                }
            }

            return -1;
        }

        private int GetItemIndex(FilePath path)
        {
            if (_Schedules == null)
            {
                return -1;
            }
            for (int i = 0; i < _Schedules.Count; i++)
            {
                // The first schedule whose relative path contains the stored one wins; for
                // example, a stored "Nightly.sch" matches an item at "Schedules\Nightly.sch". A
                // blank stored path never matches.
                if (!string.IsNullOrWhiteSpace(path.RelativePath) && _Schedules[i].Value.RelativePath.Contains(path.RelativePath))
                {
                    return i;
                }
            }

            return -1;
        }


        private void HandleEnableDisable()
        {
            var dataModelDoc = (DataModelDocumentVirtual)DesignerContext.Document;

            var item = dataModelDoc.Actions[_CurrentInstnce.Name];

            // The checkbox is enabled only when the document action named like this entity has
            // item data implementing IHasDbLayout; the directory and field controls follow the
            // stored flag, and the schedule combo is left as it is.
            checkBoxUseIncrementalTransfer.IsEnabled = item?.ItemData is IHasDbLayout;
            CdcFilePathControl.IsEnabled = _CurrentInstnce.UseIncrementalTransfer;
            comboBoxIncrementalField.IsEnabled = _CurrentInstnce.UseIncrementalTransfer;
        }

        private void checkBoxUseIncrementalTransfer_CheckedChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;

            // The flag is written before HandleEnableDisable so the field and directory controls
            // are enabled from the new value.
            _CurrentInstnce.UseIncrementalTransfer = (bool)checkBoxUseIncrementalTransfer.IsChecked;

            if (!string.IsNullOrWhiteSpace(_CurrentInstnce?.IncrementalScheduleDirectory?.UncPath))
            {
                CdcFilePathControl.FilePath = new FilePath(_CurrentInstnce.IncrementalScheduleDirectory);
            }

            HandleEnableDisable();
        }

        private void comboBoxIncrementalSchedule_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh || comboBoxIncrementalSchedule?.SelectedItem == null) return;

            var value = ((FileComboItem)comboBoxIncrementalSchedule?.SelectedItem).Value;

            // The selected value is wrapped in a new SharedResourceFilePath before it is stored on
            // the clone.
            _CurrentInstnce.TransferScheduleFilePath = new SharedResourceFilePath(value);
        }

        private void comboBoxIncrementalField_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;

            _CurrentInstnce.IncrementalTransferFieldName = comboBoxIncrementalField.SelectedItem.ToString();
        }

        private void CdcFilePathControl_FilePathChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh) return;

            _CurrentInstnce.IncrementalScheduleDirectory = new SharedResourceFilePath(CdcFilePathControl.FilePath);
        }
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();

            // Replaces the fixed English texts set in the constructor with localized ones.
            CdcFilePathControl.DirectoryDefaultTag = Localizable.Controls.CdcAuditFields_filePathIncrementalLoad_DirectoryDefaultTag;
            CdcFilePathControl.Description = Localizable.Controls.labelCDCInfoDirectory;
            CdcFilePathControl.FilePathLabelText = Localizable.Controls.DataModelCachePropertiesPathlabel;
        }
    }
}
