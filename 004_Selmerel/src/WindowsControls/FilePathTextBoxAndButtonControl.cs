/*
 * A WinForms user control for picking a file or folder path, with a text box, a split button and a
 * label under the box that shows the resolved UNC path. Typed text flows through the TextChanged
 * and LostFocus handlers into the shared FilePath object. The button's browse dialog writes into
 * that same object. Both then refresh the label and raise FilePathChanged. The split button's
 * dropdown is rebuilt from a list of IFileAction items. Items are keyed by display text, so a
 * selected string maps back to the action that runs against the current FilePath. The _Refresh
 * flag lets code set the box's text without the change being parsed back into FilePath.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.Localization;
using Selmerel.Transfer;
using static Selmerel.Localization.Localizable;
using EnumProcessor = Selmerel.Core.EnumProcessor;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// An easy way to include browsing functionality for files and folders in a Windows form.
    /// </summary>
    public partial class FilePathTextBoxAndButtonControl : BaseUserControl, ICleanable
    {
        #region Initialization

        /// <summary>
        /// Source list for the dropdown; entries are unique by Text because
        /// AddFileActionDropDownItem removes any same-text entry before adding.
        /// </summary>
        private List<IFileAction> DropDownActionItems;

        /// <summary>
        /// Maps each shown item text to its action. It stays null until ProcessDropdownItems first
        /// runs.
        /// </summary>
        private Hashtable _DropdownItems;
        private DesignerContext _DesignerContext;
        /// <summary>
        /// True only while RefreshLabelPath writes the box, so the text handlers skip parsing that
        /// programmatic text.
        /// </summary>
        private bool _Refresh;
        /// <summary>
        /// Box text captured on focus; LostFocus compares against it to decide whether
        /// FilePathChanged fires.
        /// </summary>
        private string FilePathOnFocus;
        public DesignerContext DesignerContext
        {
            get => _DesignerContext;
            // Setting a non-null context rebuilds the action list so OpenFile carries the new
            // document context. Any actions added earlier are dropped, and the visible dropdown
            // does not change until ProcessDropdownItems runs again.
            set
            {
                _DesignerContext = value;

                if (value != null)
                {
                    InitializeDropDown();
                }
            }
        }

        public IFileContext FileContext { get; set; }

        public string DirectoryDefaultTag = "GeneralDirectory";
        public FileTypes FileTypes { get; set; } = FileTypes.AllKnownTypesExcludingCsv;
        private bool _AllowFileEdit = true;

        public FilePathTextBoxAndButtonControl()
        {
            InitializeComponent();

            // For right-to-left layouts the button starts docked left;
            // UpdateSettingsForConnectionControls later docks it right unconditionally.
            if (Localizable.RTL)
            {
                splitButton.Dock = DockStyle.Left;
            }

            splitButton.ButtonClick += splitButton_Click;
            splitButton.SplitButtonItemClick += splitButton_SplitButtonItemClick;
            textBoxFilePath.LostFocus += textBoxFilePath_LostFocus;
            textBoxFilePath.GotFocus += textBoxFilePath_GotFocus;
            textBoxFilePath.TextChanged += textBoxFilePath_TextChanged;

            // Builds the action list before any caller can add to it. The dropdown itself stays
            // empty until a refresh is triggered.
            InitializeDropDown();
            Load += FileTextBoxAndButton_Load;
        }

        private void textBoxFilePath_GotFocus(object sender, EventArgs e)
        {
            FilePathOnFocus = textBoxFilePath.Text;
        }

        #endregion

        #region Properties

        private FilePath _CopyOfOriginalFilePath = new FilePath();
        private FilePath _FilePath = new FilePath();

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public FilePath FilePath
        {
            get => _FilePath;

            // A null value is replaced by an empty FilePath, so readers never see null. The box
            // and the label are both refreshed from the new value.
            set
            {
                _FilePath = value ?? new FilePath();

                // Kept as a separate copy, so later edits through SetPath on _FilePath do not
                // reach it.
                _CopyOfOriginalFilePath = new FilePath(_FilePath);

                RefreshLabelPath();

                RefreshLabelInfoOnUnc();
            }
        }

        public Selmerel.Core.FileUsage FileUsage { get; set; }

        public bool IsDirectory { get; set; }

        public bool AllowFileEdit
        {
            get => _AllowFileEdit;
            set
            {
                _AllowFileEdit = value;

                // Rebuilds the dropdown so the OpenFile entry appears or disappears at once.
                RefreshCommandDropDown();
            }
        }

        /// <summary>
        /// True only when the UNC path has non-whitespace text, e.g. false for an empty path.
        /// </summary>
        protected bool FileEditEnabled => !string.IsNullOrWhiteSpace(FilePath.UncPath);

        #endregion


        public void RefreshCommandDropDown()
        {
            ProcessDropdownItems();
        }

        /// <summary>
        /// Detaches the split-button handlers before CleanAll runs on the control tree.
        /// </summary>
        public void Clean()
        {
            splitButton.ButtonClick -= splitButton_Click;
            splitButton.Click -= button_Click;
            splitButton.SplitButtonItemClick -= splitButton_SplitButtonItemClick;
            CleanAll(this);
        }

        /// <summary>
        /// In RTL mode it gives the box and label the width val and right-aligns both. In every
        /// mode the button ends docked right.
        /// </summary>
        public void UpdateSettingsForConnectionControls(int val)
        {
            if (Localizable.RTL)
            {
                this.textBoxFilePath.Width = val;
                this.labelUncPath.Width = val;

                textBoxFilePath.Dock = DockStyle.Right;
                textBoxFilePath.TextAlign = HorizontalAlignment.Right;

                labelUncPath.TextAlign = ContentAlignment.TopRight;
                labelUncPath.RightToLeft = RightToLeft.Yes;
                labelUncPath.Anchor = AnchorStyles.Right | AnchorStyles.Top;
            }

            splitButton.Dock = DockStyle.Right;
        }

        #region Event Handlers
        private void FileTextBoxAndButton_Load(object sender, EventArgs e)
        {
            if (DesignMode) return;
        }


        #endregion

        #region Dropdown Event Handlers

        /// <summary>
        /// Walks the registered file actions and adds a menu item for each available one
        /// to the main dropdown menu.
        /// </summary>
        protected virtual void ProcessDropdownItems()
        {
            // Recreated on each call, so stale texts from earlier builds never resolve in the
            // click handler.
            _DropdownItems = new Hashtable();

            List<string> dropdownItem = new List<string>();

            foreach (var fileActionDropDownItem in DropDownActionItems)
            {
                // Folders cannot be opened as files, so OpenFile is hidden in directory mode.
                if (IsDirectory && fileActionDropDownItem is OpenFile) continue;

                if (!AllowFileEdit || !FileEditEnabled)
                {
                    // The match is by display text, so any action labelled like OpenFile is hidden
                    // while editing is off or no UNC path is set.
                    if (fileActionDropDownItem.Text == new OpenFile(DesignerContext?.DocumentContext).Text) continue;
                }

                // Hashtable.Add throws on a duplicate key; the de-duplication in
                // AddFileActionDropDownItem keeps the keys unique.
                _DropdownItems.Add(fileActionDropDownItem.Text, fileActionDropDownItem);
                dropdownItem.Add(fileActionDropDownItem.Text);
            }

            splitButton.TextItems = dropdownItem;
            splitButton.Image = WinFormsIconManager.ResizeImage(WinFormsIconManager.GetImage(Localizable.Images.OpenFolder16), 16, 16);
            splitButton.Refresh();
        }

        private void InitializeDropDown()
        {
            DropDownActionItems = new List<IFileAction>
            {
                new OpenFile(DesignerContext?.DocumentContext)
            };
        }

        /// <summary>
        /// Replaces any action with the same Text rather than adding a second one, then rebuilds
        /// the dropdown.
        /// </summary>
        public void AddFileActionDropDownItem(IFileAction fileActionDropDownItem)
        {
            DropDownActionItems.RemoveAll(i => i.Text == fileActionDropDownItem.Text);
            DropDownActionItems.Add(fileActionDropDownItem);

            ProcessDropdownItems();
        }

        /// <summary>
        /// Walks the items in the main dropdown menu to determine which menu item was selected,
        /// and performs the corresponding action.
        /// </summary>
        private void splitButton_SplitButtonItemClick(object sender, string itemselected)
        {
            // Depends on ProcessDropdownItems having run and on itemselected being one of the
            // texts it registered.
            var cmd = _DropdownItems[itemselected] as IFileAction;

            (sender as ContextMenuStrip)?.Hide();
            cmd.Perform(FilePath);
        }

        #endregion

        #region File Browsing Properties

        private void textBoxFilePath_TextChanged(object sender, EventArgs e)
        {
            // Strips line breaks that the multiline box would accept, e.g. from Enter or a paste,
            // keeping a single-line path.
            textBoxFilePath.Text = textBoxFilePath.Text.Replace("\r\n", string.Empty);
            // Empty text and programmatic refreshes are mirrored to the label as-is without
            // touching FilePath.
            if (_Refresh || string.IsNullOrWhiteSpace(textBoxFilePath.Text))
            {
                labelUncPath.Text = textBoxFilePath.Text;
                return;
            }

            FilePath.SetPath(textBoxFilePath.Text);
            labelUncPath.Text = FilePath.UncPath;
        }

        private void textBoxFilePath_LostFocus(object sender, EventArgs e)
        {
            if (_Refresh)
                return;

            try
            {
                if (SuspendFocusBasedNotification)
                    return;

                // Surrounding quotes, e.g. from a copied "C:\a b.txt", are removed before
                // resolving. When no physical path is found, the raw text is used.
                var physicalPath = FilePath.GetPhysicalPath(textBoxFilePath.Text.Replace("\"", ""), DesignerContext?.DocumentContext);
                FilePath.SetPath(string.IsNullOrEmpty(physicalPath) ? textBoxFilePath.Text : physicalPath);

                RefreshLabelInfoOnUnc();

                // Fires only when the resolved path differs from the text held on focus, so
                // tabbing through an unchanged box raises nothing.
                if (FilePathOnFocus != FilePath.Path)
                {
                    RaiseFilePathChangedEvent();
                }
            }
            catch (Exception ex)
            {
                // Any failure in resolving or applying the path is shown to the user instead of
                // escaping the focus event.
                InfoBox.ShowError(ex);
            }
        }

        public bool SuspendFocusBasedNotification { get; set; }

        private void RefreshLabelPath()
        {
            _Refresh = true;
            textBoxFilePath.Text = _FilePath.Path;
            _Refresh = false;
        }

        private void RefreshLabelInfoOnUnc()
        {
            labelUncPath.Text = FilePath.UncPath;
            // Shortening applies when the label reaches the control's right edge. E.g. X 0, width
            // 753 and control width 753 gives 753 >= 753, so it applies.
            if ((labelUncPath.Width + labelUncPath.Location.X) >= Width)
            {
                var cp = string.Empty;
                if (DesignerContext != null &&
                    DesignerContext.DocumentContext != null &&
                    !string.IsNullOrWhiteSpace(FilePath.UncPath))
                    try
                    {
                        // Prefixes the cloud provider's description. The prefix is cleared for
                        // plain UNC paths, and stays empty if GetWebInfo throws TransferException.
                        cp = EnumProcessor.GetDescription(CloudPath.GetWebInfo(FilePath.UncPath,
                            DesignerContext?.DocumentContext).ProviderType);

                        if (FilePath.IsUncPath(FilePath.UncPath)) cp = string.Empty;
                    }
                    catch (TransferException)
                    {
                    }

                // The character budget assumes about 7 pixels per character; 753 / 7 gives 107
                // with integer division.
                labelUncPath.Text = cp + " " + Common.GetShortDisplayFileName(FilePath.UncPath, (labelUncPath.Width / 7));
            }

            // The tooltip always carries the full UNC path, even when the label shows a shortened
            // one.
            toolTip.SetToolTip(labelUncPath, FilePath.UncPath);
        }

        #endregion

        #region FilePathChanged Event

        public event EventHandler<EventArgs> FilePathChanged;
        protected virtual void RaiseFilePathChangedEvent()
        {
            FilePathChanged?.Invoke(this, EventArgs.Empty);

            // Listeners run first, then the dropdown is rebuilt, since FileEditEnabled may have
            // changed with the path.
            RefreshCommandDropDown();
        }
        #endregion

        #region Button Click Event Handlers

        private void button_Click(object sender, EventArgs e)
        {
            if (_DropdownItems.Count > 0)
            {
                return;
            }

            if (GetFilePath())
            {
                RaiseFilePathChangedEvent();
            }
        }

        private void splitButton_Click(object sender, EventArgs e)
        {
            // Cloud paths are not browsed with the local dialog; instead the dropdown action keyed
            // by the BrowseFiles text handles them.
            if (CloudPath.IsCloudPath(textBoxFilePath.Text))
            {
                splitButton_SplitButtonItemClick(this, Strings.BrowseFiles);
                return;
            }

            if (GetFilePath())
            {
                RaiseFilePathChangedEvent();
            }
        }

        #endregion

        #region Utility mmethods

        /// <summary>
        /// Checks run in order and stop at the first failure, showing its message. The existence
        /// check applies only when FileUsage holds its default value.
        /// </summary>
        public bool IsFilePathValid()
        {
            if (string.IsNullOrEmpty(textBoxFilePath.Text))
            {
                InfoBox.Show(Localizable.Messages.FilePathMustBeProvided.Text);
                return false;
            }

            if (!Common.IsFilePathValid(textBoxFilePath.Text))
            {
                InfoBox.Show(Localizable.Messages.FilePathIsInvalid.Text);
                return false;
            }

            if (FileUsage == default(Selmerel.Core.FileUsage) && !FilePath.FileExists(textBoxFilePath.Text))
            {
                InfoBox.Show(Localizable.Messages.FileDoesNotExist.Text);
                return false;
            }

            return true;
        }

        private bool GetFilePath()
        {
            try
            {
                var dlg = new FileSelectionDialog(FileTypes, FileUsage);

                // Trimmed first so the illegal-character and validity checks see the path without
                // surrounding spaces.
                FilePath.Path = FilePath?.Path?.Trim();
                dlg.IsDirectory = IsDirectory;

                // A path with illegal characters is cleared, which sends it down the
                // default-directory branch below.
                if (CloudHelper.ContainsIllegalChars(FilePath.Path))
                    FilePath.Path = string.Empty;

                if (FilePath != null && !string.IsNullOrEmpty(FilePath.Path) && Common.IsFilePathValid(FilePath.Path))
                {
                    var directory = string.Empty;
                    if (IsDirectory)
                    {
                        if (!string.IsNullOrEmpty(directory) && FilePath.DirectoryExists(directory))
                        {
                            dlg.InitialDirectory = directory;
                        }
                    }
                    else
                    {
                        // For files the dialog opens in the current file's folder, but only if
                        // that folder exists.
                        if (!string.IsNullOrEmpty(FilePath.Path) && FilePath.DirectoryExists(FilePath.GetDirectoryName(FilePath.Path)))
                        {
                            dlg.InitialDirectory = FilePath.GetDirectoryName(FilePath.Path);
                        }
                    }
                }
                else
                {
                    var path = string.IsNullOrEmpty(FilePath.Path) ? string.Empty : FilePath.GetDirectoryName(FilePath.Path);
                    // With no usable folder it falls back to the last folder remembered under
                    // DirectoryDefaultTag.
                    dlg.InitialDirectory = string.IsNullOrEmpty(path) ? DefaultManager.GetDefault(DirectoryDefaultTag) : path;
                }

                if (dlg.Show() != DialogResult.OK)
                {
                    return false;
                }

                if (Common.IsFilePathValid(dlg.FilePath))
                {
                    // Remembers the chosen folder under the tag, so the next browse starts there.
                    DefaultManager.SetDefault(DirectoryDefaultTag, FilePath.GetDirectoryName(dlg.FilePath));
                    FilePath.SetPath(dlg.FilePath);
                    // Writing the box outside a refresh runs TextChanged, which sets the path
                    // again and updates the label.
                    textBoxFilePath.Text = FilePath.UncPath;
                    RefreshLabelInfoOnUnc();
                    return true;
                }

                InfoBox.Show(Localizable.Messages.InvalidFilePath.Text);
                return false;
            }
            catch (IOException ex)
            {
                InfoBox.ShowError(this, ex);
                return false;
            }
            catch (InvalidOperationException ex)
            {
                InfoBox.ShowError(this, ex);
                return false;
            }
            catch (ArgumentException ex)
            {
                InfoBox.ShowError(this, ex);
                return false;
            }
        }

        #endregion

        private void labelFilePath_Click(object sender, EventArgs e)
        {

        }

        internal void SetTextBoxTextAndFocus(string path)
        {
            // Resolves the box's current text, not path, and falls back to path when nothing
            // resolves.
            var physicalPath = FilePath.GetPhysicalPath(textBoxFilePath.Text, DesignerContext?.DocumentContext);
            textBoxFilePath.Text = string.IsNullOrEmpty(physicalPath) ? path : physicalPath;
            // Assigning through the property rewrites the box and the label from the new FilePath.
            FilePath = new FilePath(path);
            // Focusing last fires GotFocus, so the baseline for the next LostFocus comparison is
            // the text just set.
            textBoxFilePath.Focus();
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
        }
    }
}    
