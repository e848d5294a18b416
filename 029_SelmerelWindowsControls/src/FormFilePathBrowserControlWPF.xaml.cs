/*
 * A modal file or folder picker wraps FilePathBrowserControl2 and turns the control's finalised
 * selection into FilePathString and a true DialogResult. The constructor subscribes to the
 * control's finalisation event and to path combo selection changes, restores the saved size, and
 * hooks Closing, Loaded and ContentRendered. OK defers to the control's OkClickedAsync and only
 * records in PreventClosing whether the next Closing event should be cancelled; the finalisation
 * handler clears that flag before closing. _ModifiedByRefresh is shared by the combo handler and
 * both SetInitialPath methods, so that text and selection set from code do not start another
 * navigation.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.Localization;
using System.IO;
using System.Threading.Tasks;
using Selmerel.BaseControls.Common;


namespace Selmerel.WindowsControls
{
    public partial class FormFilePathBrowserControlWPF
    {
        private const string DefaultWidthTag  = "FilePathBrowserDefaultWidth";
        private const string DefaultHeightTag = "FilePathBrowserDefaultHeight";

        /// <summary>
        /// OnFormClosing reads this flag and resets it, so it cancels at most one close attempt. OK
        /// sets it, while Cancel and finalisation clear it.
        /// </summary>
        private bool PreventClosing;

        #region Constructor
        public override bool ShowMinimiseButton => false;

        public FormFilePathBrowserControlWPF()
        {
            InitializeComponent();

            FilePathBrowserControl2.OnPathSelectionFinalised += filePathBrowserControl_OnPathSelectionFinalized;
            FilePathBrowserControl.comboBoxFilePath.SelectionChanged += ComboBoxFilePath_SelectionChanged;

            RestoreDefaultSize();

            Closing += OnFormClosing;
            Loaded += FormFilePathBrowserControlWPF_Loaded;
            ContentRendered += FormFilePathBrowserControlWPF_ContentRendered;
        }

        /// <summary>
        /// This guard is true while code is moving the browser or writing the combo text. While it
        /// is set, the selection handler returns at once.
        /// </summary>
        private bool _ModifiedByRefresh = false;
        private async void ComboBoxFilePath_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_ModifiedByRefresh || FilePathBrowserControl.comboBoxFilePath.SelectedItem == null) return;

                _ModifiedByRefresh = true;

                // Combo items are expected to be KeyValuePair<string, string> values whose Value
                // is the full path. Any other item type throws here and lands in the catch, which
                // shows the message.
                var selectedFiles = (System.Collections.Generic.KeyValuePair<string, string>)FilePathBrowserControl.comboBoxFilePath.SelectedItem;


                var filePath = selectedFiles.Value;
                // The browser navigates to finalPath, which is prepared from the raw path and
                // FileContext. The raw path is only used to pick out the file name.
                var finalPath = CloudFileBrowserInvokerWPF.SetupFilePath(filePath, FileContext);

                // The name is the text after the last backslash, so C:\data\a.txt gives a.txt. A
                // path with no backslash is used whole.
                int index = filePath.LastIndexOf('\\');
                var fileName = filePath;
                if (index >= 0)
                {
                    fileName = filePath.Substring(index+1);
                }

                // SetInitialPathAsync restores the guard to the value it found, which is true
                // here. The guard therefore holds until the end of this handler.
                await SetInitialPathAsync(finalPath);

                if (!string.IsNullOrWhiteSpace(fileName))
                {
                    FilePathBrowserControl.SelectItem(fileName);
                    // The combo text is written in a later dispatcher callback with the guard
                    // raised around it, so that write cannot start another navigation.
                    await Dispatcher.BeginInvoke(new Action(() =>
                    {
                        _ModifiedByRefresh = true;
                        FilePathBrowserControl.comboBoxFilePath.Text = fileName;
                        _ModifiedByRefresh = false;
                    }));
                }
                _ModifiedByRefresh = false;
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex.Message);
            }
        }

        private void FormFilePathBrowserControlWPF_Loaded(object sender, RoutedEventArgs e)
        {
            // Binds the browser control's Height to the scroll viewer's ActualHeight through
            // WidthConverter with parameter 10. The control then follows the viewer as the window
            // resizes.
            var binding = new Binding("ActualHeight")
            {
                Source = scrollViewer,
                Converter = new WidthConverter(),
                ConverterParameter = 10
            };
            FilePathBrowserControl2.SetBinding(HeightProperty, binding);
        }

        private void FormFilePathBrowserControlWPF_ContentRendered(object sender, EventArgs e)
        {
            // Queued at Input priority so it runs after the first render. It focuses the path
            // combo and, when the combo is editable and already holds text, selects that text so
            // typing replaces it.
            Dispatcher.BeginInvoke(
            new Action(() =>
            {
                SelmerelComboBoxWPF comboBox = FilePathBrowserControl.comboBoxFilePath;
                if (comboBox != null && comboBox.IsLoaded)
                {
                    comboBox.Focus();

                    if (!string.IsNullOrWhiteSpace(comboBox.Text) && comboBox.IsEditable)
                    {
                        // ApplyTemplate makes sure the template parts exist before the lookup of
                        // the standard PART_EditableTextBox. If that part is not found, nothing is
                        // selected.
                        comboBox.ApplyTemplate();
                        (comboBox.Template.FindName("PART_EditableTextBox", comboBox) as TextBox)?.SelectAll();
                    }
                }
            }),
            System.Windows.Threading.DispatcherPriority.Input);
        }

        /// <summary>
        /// There is no backing field: reads and writes go straight to the hosted control.
        /// </summary>
        public IFileContext FileContext { get => FilePathBrowserControl2.FileContext; set => FilePathBrowserControl2.FileContext = value; }

        private CachedFileBrowserHandler FileBrowserHandler { get => FilePathBrowserControl2.FileBrowserHandler; set => FilePathBrowserControl2.FileBrowserHandler = value; }


        public string[] FilePaths
        {
            get
            {
                return FilePathBrowserControl.SelectedFilePaths;
            }
        }

        /// <summary>
        /// Only SetPath assigns this, so it stays null until a selection is finalised.
        /// </summary>
        public string FilePathString { get; private set; }

        public FilePathBrowserControlWPF FilePathBrowserControl
        {
            get { return FilePathBrowserControl2; }
        }
        #endregion

        private void RestoreDefaultSize()
        {
            if (int.TryParse(JaldaLinContext.Client.UserContext.Retrieve(DefaultWidthTag), out var width))
            {
                Width = width;
            }
            if (int.TryParse(JaldaLinContext.Client.UserContext.Retrieve(DefaultHeightTag), out var height))
            {
                Height = height;
            }
            FilePathBrowserControl2.RestoreDefaultSize();
        }

        /// <summary>
        /// This handler never closes the window itself. A false result from OkClickedAsync makes
        /// the next Closing event be cancelled, and a true result lets it through. An exception is
        /// shown and leaves the flag as it was.
        /// </summary>
        protected override async void bitmapButtonOK_Click(object sender, EventArgs e)
        {
            try
            {
                if (await FilePathBrowserControl2.OkClickedAsync())
                {
                    PreventClosing = false;
                }
                else
                {
                    PreventClosing = true;
                }
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        /// <summary>
        /// The flag is cleared before the base handler runs, so the close it starts is not
        /// cancelled.
        /// </summary>
        protected override void bitmapButtonCancel_Click(object sender, EventArgs e)
        {
           FilePathBrowserControl2.CancelledClicked();
            PreventClosing = false;
            base.bitmapButtonCancel_Click(sender, e);
        }

        /// <summary>
        /// Order matters here. FilePathString, the MRU entry and the remembered directory are set
        /// before DialogResult = true closes the window. Closing then runs OnFormClosing with the
        /// flag cleared, which removes this subscription. An empty path still closes with true but
        /// leaves the remembered directory unchanged.
        /// </summary>
        private void filePathBrowserControl_OnPathSelectionFinalized(string finalPath)
        {
            SetPath(finalPath);
            AddToMru(finalPath);

            if (!string.IsNullOrEmpty(finalPath))
            {
                string directory = FilePath.GetDirectoryName(finalPath, true);
                BaseControls.Common.DefaultManager.SetDefault(FilePathBrowserControl.DirectoryDefaultTag, directory);
            }
            PreventClosing = false;
            DialogResult = true;
        }

        /// <summary>
        /// A blank filePath falls back to the remembered directory with a trailing separator
        /// trimmed, so C:\data\ becomes C:\data. The entry to select comes from the original
        /// filePath, not from the fallback. The guard is saved and restored rather than cleared, so
        /// a caller that already holds it keeps it.
        /// </summary>
        public void SetInitialPath(string filePath)
        {
            var m = _ModifiedByRefresh;
            _ModifiedByRefresh = true;

            var path = filePath;
            if (string.IsNullOrWhiteSpace(path))
            {
                path = BaseControls.Common.DefaultManager.GetDefault(FilePathBrowserControl.DirectoryDefaultTag);
                if (!string.IsNullOrWhiteSpace(path))
                {
                    path = path.TrimEnd(Path.DirectorySeparatorChar);
                }
            }

            if (!string.IsNullOrWhiteSpace(path))
            {
                FilePathBrowserControl2.SetFilePath(path);

                var entry = FilePath.GetFileName(filePath);
                if (!string.IsNullOrWhiteSpace(entry))
                {
                    FilePathBrowserControl.SelectItem(entry);
                    FilePathBrowserControl.comboBoxFilePath.Text = entry;
                }
            }
            _ModifiedByRefresh = m;
        }

        /// <summary>
        /// Follows the same steps as SetInitialPath but awaits SetFilePathAsync. Here the trailing
        /// character trimmed from the fallback is a backslash.
        /// </summary>
        public async Task SetInitialPathAsync(string filePath)
        {
            var m = _ModifiedByRefresh;
            _ModifiedByRefresh = true;

            var path = filePath;
            if (string.IsNullOrWhiteSpace(path))
            {
                path = BaseControls.Common.DefaultManager.GetDefault(FilePathBrowserControl.DirectoryDefaultTag);
                if (!string.IsNullOrWhiteSpace(path))
                {
                    path = path.TrimEnd('\\');
                }
            }

            if (!string.IsNullOrWhiteSpace(path))
            {
                await FilePathBrowserControl2.SetFilePathAsync(path);

                var entry = FilePath.GetFileName(filePath);
                if (!string.IsNullOrWhiteSpace(entry))
                {
                    FilePathBrowserControl.SelectItem(entry);
                    FilePathBrowserControl.comboBoxFilePath.Text = entry;
                }
            }
            _ModifiedByRefresh = m;
        }

        private void SetBrowserTitle()
        {
           // The title depends only on whether the hosted control is in directory mode.
           if (FilePathBrowserControl2.IsDirectory)
           {
              Title = Localizable.Controls.BrowseFolders;
           }
           else
           {
              Title = Localizable.Controls.BrowseFiles;
           }
        }

        private void SetPath(string finalPath)
        {
            // A path with a local provider goes through RemoveCPIfLocalPath. Paths for other
            // providers are kept as given.
            if (new PathAndConnection(finalPath, FileContext).CloudConnection.WebInfo.ProviderType == FSProviderType.Local)
            {
                FilePathString = PathAndConnection.RemoveCPIfLocalPath(finalPath, FileContext);
            }
            else
            {
                FilePathString = finalPath;
            }
        }

        /// <summary>
        /// The size is saved on every close attempt, including the ones the flag cancels.
        /// </summary>
        protected void OnFormClosing(object sender, CancelEventArgs e)
        {
           JaldaLinContext.Client.UserContext.DepositDefault(DefaultWidthTag, Width.ToString());
           JaldaLinContext.Client.UserContext.DepositDefault(DefaultHeightTag, Height.ToString());

            if (!PreventClosing)
            {
                FilePathBrowserControl2.OnPathSelectionFinalised -= filePathBrowserControl_OnPathSelectionFinalized;
            }
            // The flag is used up here: after one cancelled close, the next attempt succeeds
            // unless OK sets the flag again.
            e.Cancel = PreventClosing;
            PreventClosing = false;
        }

        private void AddToMru(string path)
        {
            FilePathBrowserControl2.AddToMru(path);
        }

        /// <summary>
        /// For Read, the OK button shows Select for a folder browser and Open otherwise. For Write
        /// it shows Save. WriteTruncate, None and any other usage hide the OK button.
        /// </summary>
        protected override void LocalizeStringsAfterLoading()
        {
            SetBrowserTitle();

            switch (FilePathBrowserControl.FileUsage)
            {
                case FileUsage.Read:
                    OKButtonText = FilePathBrowserControl.IsDirectory ? Localizable.Strings.Select : Localizable.Strings.Open;
                    bitmapButtonOK.Visibility = Visibility.Visible;
                    break;
                case FileUsage.Write:
                    OKButtonText = Localizable.Strings.Save;
                    bitmapButtonOK.Visibility = Visibility.Visible;
                    break;
                case FileUsage.WriteTruncate:
                case FileUsage.None:
                default:
                    bitmapButtonOK.Visibility = Visibility.Collapsed;
                    break;
            }
        }
    }
}
