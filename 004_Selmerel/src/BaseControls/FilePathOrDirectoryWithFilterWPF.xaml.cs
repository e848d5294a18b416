/*
 * Dialog that edits four settings: an iterator flag, a file path, a directory and a file filter.
 * RefreshUI copies the public properties into the controls, while the change handlers copy user
 * edits back into the properties. A refresh flag keeps those two directions from feeding each
 * other. The combo box switches between single file and multiple files and enables one of two
 * mutually exclusive areas. Callers set the properties and call RefreshUI so the controls show
 * them.
 */
using System.Windows.Controls;
using System.Windows.Markup;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.UserInterface;

namespace Selmerel.BaseControls
{
	/// <summary>
	/// Interaction logic for FilePathOrDirectoryWithFilterWPF.xaml
	/// </summary>
	public partial class FilePathOrDirectoryWithFilterWPF : OKCancelDialogFormWPF
	{
        #region Constants

        /// <summary>
        /// The combo box holds exactly these two strings, and IsIterator is derived by comparing
        /// the selection with SINGLEFILE, so editing either text changes both the display and that
        /// mapping.
        /// </summary>
        private const string MULTIPLEFILES = "Multiple Files";
	    private const string SINGLEFILE = "Single File";
		#endregion

	    /// <summary>
	    /// True only while RefreshUI pushes property values into the controls; every change handler
	    /// checks it and returns, so the refresh does not write half-updated control values back
	    /// into the properties.
	    /// </summary>
	    private bool _ModifiedByRefresh;

        #region Constructors

        public FilePathOrDirectoryWithFilterWPF()
	    {
	        this.InitializeComponent();
	        this.filePathTextBoxAndButtonControlFilePath.FilePathChanged += this.filePathTextBoxAndButtonControlFilePath_FilePathChanged;
	        this.filePathTextBoxAndButtonControlDirectory.FilePathChanged += this.filePathTextBoxAndButtonControlDirectory_FilePathChanged;
	        this.comboBoxIsIterator.SelectionChanged += this.comboBoxIsIterator_SelectedIndexChanged;
	        this.textBoxFilter.TextChanged += this.textBoxFilter_TextChanged;
	    }

	    #endregion

	    #region Persistant Public Properties
	    public bool IsIterator { get; set; }
	    public FilePath FilePath{get;set;}
	    public FilePath Directory{get;set;}
	    public string FileFilter{get;set;}
	    #endregion

	    #region Methods

	    public void RefreshUI()
	    {
            // this variable is set to prevent setting properties unintentionally
	        this._ModifiedByRefresh = true;
	        this.textBoxFilter.Text = this.FileFilter;
	        // Items are cleared before being re-added, so repeated refreshes still leave exactly
	        // two entries.
	        this.comboBoxIsIterator.Items.Clear();
	        this.comboBoxIsIterator.Items.Add(SINGLEFILE);
	        this.comboBoxIsIterator.Items.Add(MULTIPLEFILES);
	        // For example, IsIterator true selects "Multiple Files" and false selects "Single
	        // File".
	        this.comboBoxIsIterator.SelectedItem = this.IsIterator ? MULTIPLEFILES : SINGLEFILE;
	        this.filePathTextBoxAndButtonControlDirectory.FilePath = this.Directory;
	        this.filePathTextBoxAndButtonControlFilePath.FilePath = this.FilePath;
	        // Called directly because the selection handler returns early while the refresh flag
	        // is set, so it would not update the enabled state itself.
	        this.HandleAvailabilityOfOptions();
	        this._ModifiedByRefresh = false;
	    }

	    private void textBoxFilter_TextChanged(object sender, System.EventArgs e)
	    {
	        if (this._ModifiedByRefresh)
	        {
	            return;
	        }

	        this.FileFilter = this.textBoxFilter.Text;
	    }

	    private void comboBoxIsIterator_SelectedIndexChanged(object sender, System.EventArgs e)
	    {
	        if (this._ModifiedByRefresh)
	        {
	            return;
	        }

	        // Any selection other than SINGLEFILE counts as iterating, so choosing "Multiple
	        // Files" sets IsIterator to true.
	        this.IsIterator = this.comboBoxIsIterator.SelectedItem.ToString() != SINGLEFILE;
	        this.HandleAvailabilityOfOptions();
	    }

	    private void HandleAvailabilityOfOptions()
	    {
	        // Iterator mode enables groupBox1 and disables the single file path control, and
	        // single file mode does the reverse, so only one of the two is editable at a time.
	        this.groupBox1.IsEnabled = this.IsIterator;
	        this.filePathTextBoxAndButtonControlFilePath.IsEnabled = !this.IsIterator;
	    }

	    private void filePathTextBoxAndButtonControlDirectory_FilePathChanged(object sender, System.EventArgs e)
	    {
	        if (this._ModifiedByRefresh)
	        {
	            return;
	        }

	        this.Directory = this.filePathTextBoxAndButtonControlDirectory.FilePath;
	    }

	    private void filePathTextBoxAndButtonControlFilePath_FilePathChanged(object sender, System.EventArgs e)
	    {
	        if (this._ModifiedByRefresh)
	        {
	            return;
	        }

	        this.FilePath = this.filePathTextBoxAndButtonControlFilePath.FilePath;
	    }

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();

			this.labelIsIterator.Content = Selmerel.Localization.Localizable.Controls.FilePathOrDirectoryWithFilter_labelIsIterator_Text;
			this.label1.Content = Selmerel.Localization.Localizable.Controls.FilePathOrDirectoryWithFilter_label1_Text;
			this.labelDirectory.Content = Selmerel.Localization.Localizable.Controls.FilePathOrDirectoryWithFilter_labelDirectory_Text;
			this.labelFilter.Content = Selmerel.Localization.Localizable.Controls.FilePathOrDirectoryWithFilter_labelFilter_Text;
			this.label2.Content = Selmerel.Localization.Localizable.Controls.FilePathOrDirectoryWithFilter_label2_Text;
			this.Title = Selmerel.Localization.Localizable.Controls.FilePathOrDirectoryWithFilter_Text;
		}

	    #endregion
	}
}
