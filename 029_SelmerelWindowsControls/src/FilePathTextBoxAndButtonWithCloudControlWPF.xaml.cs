/*
 * Adds a license-gated browse entry to a file path text box's action drop-down and keeps it in
 * step with the control's file context and directory mode. Setting FileContext (directly or
 * through the registered dependency property), FileContextProvider or IsDirectory rebuilds the
 * entry through InstantiateOpenBrowserCommand, which picks a file or a folder command. When the
 * user chooses the entry, the command reads the control's current settings and fills in a catalog
 * context if one is required and missing. It then opens the shared file browser and, unless that
 * returns null, writes the chosen path back to the path object, the text box and the change event.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.BaseControls;
using Selmerel.Transfer;
using Selmerel.Localization;
using System.Windows;
using Selmerel.Packaging;
using FileTextBoxWithButtonControlWPF = Selmerel.BaseControls.FileTextBoxWithButtonControlWPF;
using GetFilePathUIWPF = Selmerel.BaseControls.GetFilePathUIWPF;

namespace Selmerel.WindowsControls
{
    public partial class FilePathTextBoxAndButtonWithCloudControlWPF
    {
        /// <summary>
        /// Hides the base member with new, and routes changes to OnFileContextPropertyChanged, so
        /// bound values pass through the FileContext setter below.
        /// </summary>
        private static new readonly DependencyProperty FileContextProperty =
          DependencyProperty.Register("FileContext", typeof(IFileContext), typeof(FilePathTextBoxAndButtonWithCloudControlWPF), new PropertyMetadata(null, OnFileContextPropertyChanged));
        private OpenBrowserCommand _openFileBrowser;

        public bool CatalogContextRequired { get; set; } = true;

        public FilePathTextBoxAndButtonWithCloudControlWPF()
        {
            InitializeComponent();
        }

        protected override void OnContentChanged(object oldContent, object newContent)
        {
            // In design mode the group box is not moved. Otherwise the new content must implement
            // IAddChild, because the cast is unchecked.
            if (DesignMode) return;
            ((System.Windows.Markup.IAddChild)newContent).AddChild(FilePathGroupBox);
        }

        public override IProvidesFileContext FileContextProvider
        {
            get { return base.FileContextProvider; }

            set
            {
                base.FileContextProvider = value;

                if (value != null)
                {
                    InstantiateOpenBrowserCommand(value.FileContext);
                }
            }
        }

        protected IProvidesFileContext DesignerContext => FileContextProvider;

        public override bool IsDirectory
        {
            get => base.IsDirectory;
            set
            {
                base.IsDirectory = value;
                // Falls back to the provider's context when none is set directly. For example,
                // IsDirectory = true with FileContext null and a provider holding context C yields
                // a folder command on C.
                InstantiateOpenBrowserCommand(FileContext ?? FileContextProvider?.FileContext);
            }
        }

        private static void OnFileContextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not FilePathTextBoxAndButtonWithCloudControlWPF control) return;
            control.SetFileContext(e.NewValue as IFileContext);
        }

        private void SetFileContext(IFileContext newFileContext)
        {
            FileContext = newFileContext;
        }

        public override IFileContext FileContext
        {
            get
            {
                return base.FileContext;
            }

            set
            {
                base.FileContext = value;

                // A null context leaves the existing drop-down entry in place.
                if (value != null)
                {
                    InstantiateOpenBrowserCommand(value);
                }
            }
        }

        public void AddFileActionDropDownItem(IFileAction action)
        {
            this.FileTextBoxControl.AddFileActionDropDownItem(action);
        }

        private void InstantiateOpenBrowserCommand(IFileContext fileContext)
        {
            // Without the license, nothing is built or added, so the drop-down keeps whatever it
            // already had.
            if (!JaldaLinContext.Client.LicenseManager.IsItemLicensed("SharedWebConnection"))
                return;
            _openFileBrowser = OpenBrowserCommand.CreateInstance(fileContext, this, IsDirectory);
            _openFileBrowser.FilePathControl = this;
            // Passes a command of the opposite kind (file versus folder) to the removal call, then
            // adds the command that matches IsDirectory.
            FileTextBoxControl.RemoveFileActionDropDownItem(OpenBrowserCommand.CreateInstance(fileContext, this, !IsDirectory));
            this.FileTextBoxControl.AddFileActionDropDownItem(_openFileBrowser);
        }

        private abstract class OpenBrowserCommand : FileActionBase
        {
            protected OpenBrowserCommand(IFileContext context, FilePathTextBoxAndButtonWithCloudControlWPF control)
               : base(context)
            {
                FilePathControl = control;
            }

            public FilePathTextBoxAndButtonWithCloudControlWPF FilePathControl { get; set; }

            /// <summary>
            /// Chooses the subclass; the two differ only in their menu text.
            /// </summary>
            public static OpenBrowserCommand CreateInstance(IFileContext context, FilePathTextBoxAndButtonWithCloudControlWPF control, bool isDirectory)
            {
                if (isDirectory)
                    return new OpenFolderBrowserCommand(context, control);
                else
                    return new OpenFileBrowserCommand(context, control);
            }

            public override void Perform(FilePath filePath)
            {
                // Options are read from the control when the entry is chosen, so later changes to
                // FileTypes, usage or IsDirectory take effect without rebuilding the command.
                var options = new FileBrowserOptions
                {
                    FileTypes = FilePathControl.FileTypes,
                    Usage = FilePathControl.FileUsage,
                    FilePath = filePath.Path,
                    Context = Context,
                    DirectoryDefaultTag = FilePathControl.DirectoryDefaultTag,
                    IsDirectory = FilePathControl.IsDirectory,
                    PriorityFileType = FilePathControl.PriorityFileType
                };

                SetCatalogContextIfNeeded(options);
                string newFilePath = GetFilePathUIWPF.FileBrowserInvoker.GetFilePath(options);

                // A null path from the browser is treated as cancel: the path object, the text box
                // and the event are left untouched.
                if (newFilePath == null) return;

                // The path object is updated first, so it already holds the new value when the
                // text box and the change event are updated.
                filePath.SetPath(newFilePath);
                FilePathControl.FileTextBoxControl.SetTextBoxTextAndFocus(newFilePath);
                FilePathControl.RaiseFilePathChanged();
            }

            private void SetCatalogContextIfNeeded(FileBrowserOptions options)
            {
                if (FilePathControl.CatalogContextRequired)
                {
                    // ??= keeps a context supplied by the command and fills only a null one. It
                    // tries the project controller's project context first, then the resource
                    // catalog context if there is no controller or it returns null.
                    options.Context ??= JaldaLinContext.Client.ProjectController?.GetProjectContext() ?? JaldaLinContext.Client.ResourceCatalogContext;
                }
            }
        }

        private class OpenFileBrowserCommand : OpenBrowserCommand
        {
            public OpenFileBrowserCommand(IFileContext context, FilePathTextBoxAndButtonWithCloudControlWPF control)
                : base(context, control)
            {
            }

            public override string Text => Localizable.Commands.FlowCommandBrowseFiles.MenuItemText;
        }

        private class OpenFolderBrowserCommand : OpenBrowserCommand
        {
            public OpenFolderBrowserCommand(IFileContext context, FilePathTextBoxAndButtonWithCloudControlWPF control)
                : base(context, control)
            {
            }

            public override string Text => Localizable.Commands.FlowCommandBrowseFolder.MenuItemText;
        }
    }
}
