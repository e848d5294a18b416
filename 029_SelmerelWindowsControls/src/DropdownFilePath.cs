using System;
using System.Windows.Forms;
using System.ComponentModel;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using CategoryAttribute = System.ComponentModel.CategoryAttribute;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// User control for selecting file path with a dropdown box containing MRU items
    /// </summary>
    public partial class DropdownFilePath : BaseUserControl
    {
        private string _MruTag;
        private int _MruLength = 5;

        public DropdownFilePath()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Retrieves the instance of Mru Manager.
        /// </summary>
        /// <value>The MRU manager instance.</value>
        private MruManager MruManager
        {
            get { return JaldaLinContext.UserContext.Personalizer.MruManager; }
        }

        #region "Overrides methods"

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            AddDelegates();
        }

        private void AddDelegates()
        {
            comboBoxFilePath.TextChanged += comboBoxFilePath_TextChanged;
            comboBoxFilePath.Leave += comboBoxFilePath_Leave;
            bitmapButtonBrowse.Click += bitmapButtonBrowse_Click;
        }

        protected virtual void OnFilePathChanged(EventArgs e)
        {
            if (FilePathChanged != null)
            {
                FilePathChanged(this, e);
            }
        }

        /// <summary>
        /// Handlers may set Cancel to keep the current path out of the MRU list.
        /// </summary>
        protected virtual void OnAddingToMru(CancelEventArgs e)
        {
            if (AddingToMru != null)
            {
                AddingToMru(this, e);
            }

            //add it if not cancelled
            if (e.Cancel)
            {
                return;
            }

            UpdateMruList();
        }

        #endregion "Overrides methods"

        #region "Private methods"

        /// <summary>
        /// Shows at most MruLength entries; for example, with the default of 5 and 8 stored items
        /// only the first 5 are listed.
        /// </summary>
        private void FillComboWithMru()
        {
            comboBoxFilePath.Items.Clear();

            int count = 0;
            var itemList = MruManager.GetListForDisplay(MruTag);
            foreach (MruItem item in itemList)
            {
                // The check runs before the increment, so exactly MruLength items are added, and
                // none when MruLength is zero or negative.
                if (count++ >= MruLength)
                {
                    break;
                }

                comboBoxFilePath.Items.Add(item.Description);
            }
        }

        /// <summary>
        /// Updates the MRU file list with any changes to the file filePath combo.
        /// </summary>
        private void UpdateMruList()
        {
            //make a new entry and add it to the list
            if (!string.IsNullOrEmpty(comboBoxFilePath.Text) && !string.IsNullOrEmpty(MruTag))
            {
                MruManager.AddInstance(MruTag, comboBoxFilePath.Text, comboBoxFilePath.Text, null, null);
            }
        }

        #endregion "Private methods"

        #region "Events"

        /// <summary>
        /// Every text change, typed or set through FilePath, raises FilePathChanged. A path set while
        /// the combo is not being edited is offered to the MRU list at once; an edited path is offered
        /// when the combo loses focus.
        /// </summary>
        private void comboBoxFilePath_TextChanged(object sender, EventArgs e)
        {
            OnFilePathChanged(EventArgs.Empty);
            if (!comboBoxFilePath.Focused)
            {
                OnAddingToMru(new CancelEventArgs());
            }
        }

        private void comboBoxFilePath_Leave(object sender, EventArgs e)
        {
            OnAddingToMru(new CancelEventArgs());
        }

        private void bitmapButtonBrowse_Click(object sender, EventArgs e)
        {
            string filePath = string.Empty;
            if (GetFilePath(out filePath))
            {
                FilePath = filePath;
            }
        }

        private bool GetFilePath(out string filePath)
        {
            filePath = "";

            try
            {
                var fileDialog = new FileSelectionDialog(
                    FileTypes,
                    FileUsage,
                    "",
                    false,
                    null);

                // A missing or invalid current path opens the dialog in the remembered folder for
                // DirectoryTag; otherwise it opens in the path's own folder.
                if (string.IsNullOrEmpty(FilePath) || !Common.IsFilePathValid(FilePath))
                {
                    fileDialog.InitialDirectory = DefaultManager.GetDefault(DirectoryTag);
                }
                else
                {
                    fileDialog.InitialDirectory = FilePath.GetDirectoryName(true);
                }

                if (fileDialog.Show() != DialogResult.OK)
                {
                    return false;
                }

                filePath = fileDialog.FilePath;

                //Store path to default manager to restore when dialog is recalled
                if (Common.IsFilePathValid(filePath))
                {
                    DefaultManager.SetDefault(DirectoryTag, filePath.GetDirectoryName(true));
                }
                else
                {
                    InfoBox.Show(Messages.InvalidFilePath.Text);

                    return false;
                }

                return true;
            }
            catch (System.IO.IOException ioe)
            {
                InfoBox.ShowError(this, ioe);

                return false;
            }
            catch (InvalidOperationException ioe)
            {
                InfoBox.ShowError(this, ioe);

                return false;
            }
        }

        #endregion "Events"

        #region "Properties"

        /// <summary>
        /// Behind the scenes tag to identify and describe the contents of MRU list.
        /// </summary>
        public string MruTag
        {
            get { return _MruTag; }
            // Setting the tag reloads the dropdown at once, so it should be set after the control
            // can reach the MRU manager.
            set
            {
                _MruTag = value;
                FillComboWithMru();
            }
        }

        /// <summary>
        /// Specifies the type of files to be shown in the dialog box.
        /// </summary>
        /// <value>The file types.</value>
        public FileTypes FileTypes { get; set; }

        /// <summary>
        /// Specifies the indirect usage of a file selection.
        /// </summary>
        public virtual FileUsage FileUsage { get; set; }

        /// <summary>
        /// Gets the file path.
        /// </summary>
        /// <value>The file path.</value>
        public string FilePath
        {
            get { return comboBoxFilePath.Text; }
            set { comboBoxFilePath.Text = value; }
        }

        public string DefaultFileExtensionFilter { get; set; }

        /// <summary>
        /// Retrieves or sets maximum length of string displayed in combo list.
        /// </summary>
        /// <value>The MRU length.</value>
        public int MruLength
        {
            get { return _MruLength; }
            // Changing the length also reloads the dropdown with the new limit.
            set
            {
                _MruLength = value;
                FillComboWithMru();
            }
        }

        public string DirectoryTag { get; set; }

        #endregion "Properties"

        #region "Events"

        /// <summary>
        /// Occurs when [file path changed].
        /// </summary>
        [Category("Behavior")]
        public event EventHandler FilePathChanged;

        /// <summary>
        /// Occurs when [adding to MRU list].
        /// </summary>
        [Category("Behavior")]
        public event EventHandler<CancelEventArgs> AddingToMru;

        #endregion "Events"
    }
}
