/*
 * A WPF page that wraps a file-path picker (fileTextBoxWithButtonControl) for a dataflow item. It
 * mirrors its file types, priority type and usage into the picker and copies the path the picker
 * reports back into FilePath. RefreshView pushes the page's settings into the picker and, for read
 * usage, hashes the layout's reader options. NeedToRebuildLayout later compares against that hash
 * to decide whether to ask about rebuilding the source fields. HierarchyFileOK checks that a
 * hierarchical file has a definition path and loads it. Derived pages hook in through
 * PostProcessFilePathSet and the virtual FirstRowContainsHeaders and Encoding properties.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using Selmerel.Core.Files;
using Selmerel.Transfer;

using Selmerel.Transfer.Dataflow;
using Selmerel.BaseControls;
using Selmerel.IDE;
using Selmerel.WindowsControls;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Controls
{
	/// <summary>
	/// Interaction logic for PageFileControlWPF.xaml
	/// </summary>
    public partial class PageFileControlWPF : BaseDataFlowItemFileEditorControlWPF
	{
		#region Variables

        public string DefaultExtension = "txt";
		/// <summary>
		/// Snapshot of FilePath taken in RefreshView just before the picker is refreshed with the
		/// page's values.
		/// </summary>
		private FilePath _OriginalFilePath;
        /// <summary>
        /// Hash of the layout's reader options, taken in RefreshView only when usage is Read;
        /// NeedToRebuildLayout compares the current hash against it.
        /// </summary>
        public byte[] _StartHashCode;
        /// <summary>
        /// Public delegate field raised after every picker path change, including changes whose
        /// path is not copied into FilePath.
        /// </summary>
        public EventHandler<EventArgs> FilePathChanged;

        #endregion

      
		#region Constructors

        public PageFileControlWPF()
		{
			InitializeComponent();
			
            fileTextBoxWithButtonControl.IsDirectory = false;

            // Every path typed or browsed in the picker reaches this page through this
            // subscription.
            fileTextBoxWithButtonControl.FilePathChanged += new EventHandler<EventArgs>(fileTextBoxWithButtonControl_FilePathChanged);
		}
		#endregion

		#region Private Properties
        /// <summary>
        /// Hard cast: an Action of another type throws InvalidCastException instead of yielding
        /// null.
        /// </summary>
        private DataflowItemDataWithLayout ItemData
        {
			get
			{
				return (DataflowItemDataWithLayout)this.Action;
			}
		}

        public void SetControlFilePath(FilePath filePath)
        {
            // Chained assignment gives the page and the picker the same path without running
            // PostProcessFilePathSet.
            this.FilePath = fileTextBoxWithButtonControl.FilePath = filePath;
        }

		/// <summary>
		/// Key for the default folder; any usage other than Read counts as export. Used for the
		/// picker's DirectoryDefaultTag and by GetDefaultDestinationFileName.
		/// </summary>
		protected string DirectoryTag
		{
			get
			{
                if (this.FileUsage != FileUsage.Read)
					return "ExportDirectoryTag";

                return "ImportDirectoryTag";
			}
		}
		#endregion

		#region Public Properties

        public override FilePath FilePath { get; set; }

        /// <summary>
        /// Base defaults are headers present and no encoding; the setters discard values, so a page
        /// that needs to store them must override.
        /// </summary>
        public virtual bool FirstRowContainsHeaders { get { return true; } set { } }

        public virtual string Encoding { get { return null; } set { } }

        /// <summary>
        /// No backing field: the value lives only in the picker.
        /// </summary>
        public FileType[] FileTypes
        {
            get
            {
                return this.fileTextBoxWithButtonControl.FileTypes;
            }
            set
            {                
                this.fileTextBoxWithButtonControl.FileTypes = value;
            }
        }

        public FileType PriorityFileType
        {
            get
            {
                return this.fileTextBoxWithButtonControl.PriorityFileType;
            }
            set
            {                
                this.fileTextBoxWithButtonControl.PriorityFileType = value;
            }
        }

        /// <summary>
        /// Usage is also stored only in the picker, so DirectoryTag follows whatever the picker
        /// holds.
        /// </summary>
        public override FileUsage FileUsage
        {
            get
            {
                return this.fileTextBoxWithButtonControl.FileUsage;
            }
            set
            {
                this.fileTextBoxWithButtonControl.FileUsage = value;
            }
        }
		#endregion

		#region Event Handlers
        private void fileTextBoxWithButtonControl_FilePathChanged(object sender, EventArgs e)
		{
            // When CloudHelper.ContainsIllegalChars reports true, FilePath and
            // PostProcessFilePathSet are skipped, but subscribers are still notified below.
            bool filePathContainsAccessTokenAndPassword = CloudHelper.ContainsIllegalChars(fileTextBoxWithButtonControl.FilePath.Path);
            if (!filePathContainsAccessTokenAndPassword)
            {
                this.SetFilePath(fileTextBoxWithButtonControl.FilePath);
            }
            // Copying to a local means the handler can't become null between the check and the
            // call.
            var handler = this.FilePathChanged;
            if (null != handler) 
                handler(this, e);
        }

	    private void SetFilePath(FilePath filePath)
	    {
	        FilePath = filePath;
            PostProcessFilePathSet();
		}
		#endregion

		#region Protected Methods
        /// <summary>
        /// Hook for derived pages, run after each path accepted from the picker.
        /// </summary>
        protected virtual void PostProcessFilePathSet()
        {
        }

        protected void SetFileTextBoxWithButtonProperties()
        {
            // The first three values are read from the picker itself, so they re-apply its own
            // settings; DirectoryDefaultTag and FilePath carry the page's values.
            fileTextBoxWithButtonControl.FileTypes = this.FileTypes;
            fileTextBoxWithButtonControl.PriorityFileType = this.PriorityFileType;
            fileTextBoxWithButtonControl.FileUsage = this.FileUsage;
            fileTextBoxWithButtonControl.DirectoryDefaultTag = this.DirectoryTag;
            fileTextBoxWithButtonControl.FilePath = this.FilePath;
        }

        public void SetFileControlDescription(string _description)
        {
            fileTextBoxWithButtonControl.Description = _description;
        }

		protected override void RefreshView()
		{
			base.RefreshView();
			fileTextBoxWithButtonControl.FileContextProvider = this.DesignerContext;
			// Recorded before FilePath is pushed into the picker below.
			_OriginalFilePath = this.FilePath;
			SetFileTextBoxWithButtonProperties();

            // For other usages _StartHashCode keeps whatever value it had before.
            if (FileUsage == FileUsage.Read)
                _StartHashCode = Common.ComputeHash(ItemData.Layout.ReaderOptions);
        }

	    public override DesignerContext DesignerContext
	    {
	        get { return base.DesignerContext; }
	        set
            {
                base.DesignerContext = value;
                fileTextBoxWithButtonControl.FileContextProvider = value;
	        }
	    }

		/// <summary>
		/// Returns true if the reader options have changed and the user chooses to rebuild the layout.
		/// </summary>
		public bool NeedToRebuildLayout()
		{
            // Hierarchical layouts never prompt for a rebuild.
            if (this.ItemData.Layout.IsHierarchicalFile)
                return false;

            // Short-circuit order means the prompt appears only when fields exist, usage is Read
            // and the hash differs; with zero fields it returns false without asking.
            var result = this.ItemData.Layout.Fields.Count > 0 && FileUsage == FileUsage.Read && !Common.AreEqualHash(_StartHashCode, Common.ComputeHash(ItemData.Layout.ReaderOptions)) && 
                MessageBoxWPF.Show(Localizable.Messages.RebuildSourceFieldsLayoutPromptMessage.Text, "Source Fields", MessageBoxButton.YesNo,
                                MessageBoxImage.Question) == MessageBoxResult.Yes;
		    return result;
		}

		protected bool HierarchyFileOK()
		{
		    // Precondition: Layout must be a FileLayout, otherwise file is null and the next line
		    // throws.
		    var file = this.ItemData.Layout as FileLayout;
		    if (!file.IsHierarchicalFile)
                return true;
		    // An empty definition path fails before any load is attempted.
		    if (string.IsNullOrEmpty(file.ReaderOptions.HierarchyDefinitionPath.UncPath))
		    {
		        InfoBoxWPF.ShowError(Localizable.Messages.ForHierarchicalDelimitedFilesYouMustProvideARecordDefinitionFile.Text);
		        return false;
		    }
            // A TransferException during loading is shown, not thrown, so success then rests on
            // whether Meta was set.
            LoadHierarchyDefinition();
			return !file.IsHierarchicalFile || file.Meta != null;
		}

        private void LoadHierarchyDefinition()
        {
            var fileLayout = this.ItemData.Layout as FileLayout;
            try
            {
               // Only TransferException is caught here; other exceptions reach the caller.
               fileLayout.LoadHierarchyDefinitionFile();
            }
            catch (TransferException exception)
            {
                InfoBoxWPF.ShowError(exception);
            }
        }

		#endregion

		protected override void LocalizeStrings()
		{
			base.LocalizeStrings();
			fileTextBoxWithButtonControl.Description = Localizable.Controls.WizardPageFile_fileTextBoxWithButtonControl_Description;
			fileTextBoxWithButtonControl.FilePathLabelText = Localizable.Controls.WizardPageFile_fileTextBoxWithButtonControl_FilePathLabelText;
		}

		public bool CanWriteToUniqueFiles()
		{
			// With no DesignerContext or DocumentContext the chain yields null, and null is never
			// RDataflowDocument, so the result is false.
			var documentContext = DesignerContext?.DocumentContext;
			var canWriteToUniqueFiles = documentContext?.Document is RDataflowDocument;
			return canWriteToUniqueFiles;
		}

		/// <summary>
		/// The configured folder for this usage with a trailing backslash, or C:\ when none is set.
		/// </summary>
		public string GetDefaultDestinationFileName()
		{
			// The tag depends on usage; a stored value of D:\Exports gives D:\Exports\, and a
			// value already ending in a backslash gets a second one.
			var defaultExportDirectory = Selmerel.BaseControls.Common.DefaultManager.GetDefault(DirectoryTag);
			return string.IsNullOrEmpty(defaultExportDirectory) ? @"C:\" : defaultExportDirectory + @"\";
		}
	}
}
