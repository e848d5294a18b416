/*
 * Lets a user type or browse for a file or folder path and keeps that text in step with a FilePath
 * value exposed as a WPF dependency property. The constructor builds the action dropdown. Loaded
 * attaches the text box and button handlers, and Unloaded detaches them. Typing, losing focus or
 * picking a file writes into FilePath, refreshes the label under the box (a shortened path or a
 * cloud provider name) and raises FilePathChanged. Programmatic text updates set the shared
 * _Refresh flag so they are not written back. The popup lists IFileAction items keyed by their
 * Text, and choosing one runs its Perform on the current FilePath.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.Packaging;
using Selmerel.Transfer;
using Selmerel.UserInterface;
using Selmerel.UserInterface.WPFWrappers.Helper;
using Selmerel.WindowsControls;

#endregion

/// <summary>
/// A file path entry control with a text box for file path, a section for indicating local path in UNC format and a split button
/// control that allows for file-related actions.
/// </summary>
/// 
namespace Selmerel.BaseControls;

public partial class FilePathTextBoxAndButtonControlWPF : BaseUserControlWPF
{
    /// <summary>
    /// Passed to both the local file dialog and the cloud browser as the allowed types; defaults to
    /// a single Txt entry.
    /// </summary>
    public FileType[] FileTypes { get; set; } = [FileType.Txt];

    public FilePathTextBoxAndButtonControlWPF()
    {
        InitializeComponent();
        // Handlers for the inner controls are attached on Loaded rather than here, so they are
        // live only while the control is in the visual tree.
        Loaded += FilePathTextBoxAndButtonControlWPF_Loaded;
        InitializeDropDown();

        // Reads the backing field directly, because the dependency property is still unset at this
        // point.
        ToolTipFilePath = new() { BindingFilePath = _FilePath.Path };

        Unloaded += FilePathTextBoxAndButtonControlWPF_Unloaded;
    }

    private void FilePathTextBoxAndButtonControlWPF_Loaded(object sender, RoutedEventArgs e)
    {
        // Detaches first, so a control that is loaded again after being unloaded and reloaded
        // never ends up with each handler attached twice.
        FilePathTextBoxAndButtonControlWPF_Unloaded(sender, e);

        CloudSplitButton.Click += CloudSplitButtonClick;
        FilePathTextBox.LostFocus += FilePathTextBoxLostFocus;
        FilePathTextBox.GotFocus += FilePathTextBoxGotFocus;
        FilePathTextBox.TextChanged += FilePathTextBoxFilePathTextChanged;

        // The label is recomputed on load because its shortening depends on ActualWidth, which is
        // only known once layout has run.
        RefreshLabelInfoOnUnc();
    }

    private void FilePathTextBoxAndButtonControlWPF_Unloaded(object sender, RoutedEventArgs e)
    {
        CloudSplitButton.Click -= CloudSplitButtonClick;
        FilePathTextBox.LostFocus -= FilePathTextBoxLostFocus;
        FilePathTextBox.GotFocus -= FilePathTextBoxGotFocus;
        FilePathTextBox.TextChanged -= FilePathTextBoxFilePathTextChanged;
    }

    public ToolTipStringWrapper ToolTipFilePath { get; set; }

    public bool OverrideLocalRestriction { get; set; }

    public bool UncPathVisibility
    {
        // IsVisible is also false while any ancestor is hidden, so the getter can read false right
        // after the setter set true.
        get => UncPathLabel.IsVisible;
        set => UncPathLabel.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
    }

    public bool MultiSelect { get; set; }

    private const string BrowseFiles = "Browse Cloud Files";
    private const string BrowseFolders = "Browse Cloud Folders";
    private const string CloudProvider = "Cloud Provider:";

    #region Designer Register

    /// <summary>
    /// Identifies the <see cref="DesignerContextProperty"/>' dependency property.
    /// </summary>
    private static readonly DependencyProperty DesignerContextProperty = DependencyProperty.Register(
        "DesignerContext", typeof(DesignerContext),
        typeof(FilePathTextBoxAndButtonControlWPF), new PropertyMetadata(null, OnDesignerContextPropertyChanged));

    /// <summary>
    /// Runs only when WPF sees a new value that differs from the old one; it forwards that value to
    /// SetDesignerContext.
    /// </summary>
    private static void OnDesignerContextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var control = d as FilePathTextBoxAndButtonControlWPF;
        if (control == null)
        {
            return;
        }

        var designerContext = e.NewValue as DesignerContext;
        control.SetDesignerContext(designerContext);
    }

    private void SetDesignerContext(DesignerContext newDesignerContext)
    {
        // Handle the case where DesignerContext is set to null
        _DesignerContext = newDesignerContext ?? new DesignerContext();

        // Ensure the DependencyProperty is also updated
        DesignerContext = _DesignerContext;

        // Rebuilding the dropdown replaces the whole action list with one OpenFile bound to the
        // new document context, so actions added earlier through AddFileActionDropDownItem are
        // dropped.
        InitializeDropDown();
    }

    public DesignerContext DesignerContext
    {
        // Falls back to the private field while the dependency property still holds its null
        // default.
        get => (DesignerContext)GetValue(DesignerContextProperty) ?? _DesignerContext;
        set => SetValue(DesignerContextProperty, value);
    }

    private DesignerContext _DesignerContext = null;

    public IFileContext FileContext { get; set; }

    #endregion

    #region File Path Register 

    /// <summary>
    /// Identifies the <see cref="FilePathProperty"/> dependency property.
    /// </summary>
    public static readonly DependencyProperty FilePathProperty = DependencyProperty.Register(
        "FilePath", typeof(FilePath), typeof(FilePathTextBoxAndButtonControlWPF),
        new PropertyMetadata(null, OnFilePathPropertyChanged));

    private static void OnFilePathPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var control = d as FilePathTextBoxAndButtonControlWPF;
        if (control == null)
        {
            return;
        }

        var filePath = e.NewValue as FilePath;
        control.SetFilePath(filePath);
    }

    private void SetFilePath(FilePath filePath)
    {
        // A null value is replaced by an empty FilePath, so the refresh methods below never
        // dereference null.
        _FilePath = filePath ?? new FilePath();

        ToolTipFilePath.BindingFilePath = _FilePath.Path;

        // Keeps a separate FilePath built through the copy constructor, taken at the moment the
        // value was assigned.
        _CopyOfOriginalFilePath = new FilePath(_FilePath);

        // Order matters: the text box is rewritten under the _Refresh guard first, then the label,
        // then the dropdown, which depends on the new UncPath through FileEditEnabled.
        RefreshLabelPath();
        RefreshLabelInfoOnUnc();
        RefreshCommandDropDown();
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public FilePath FilePath { get => GetConfigFilePathValue(); set => SetValue(FilePathProperty, value); }

    private FilePath GetConfigFilePathValue()
    {
        // Dependency property values may only be read on the dispatcher thread, so calls from
        // other threads are marshalled and block until the read completes.
        if (InvokeRequired)
        {
            return Dispatcher.Invoke(GetConfigFilePathValue);
        }

        return (FilePath)GetValue(FilePathProperty) ?? _FilePath;
    }

    private FilePath _FilePath = new();
    private FilePath _CopyOfOriginalFilePath = new();

    #endregion

    public FilePath[] FilePaths { get; set; }

    /// <summary>
    /// Tests the raw text box contents, not FilePath, so it reflects what the user has typed even
    /// before it is stored.
    /// </summary>
    private bool IsCloudPath => CloudPath.IsCloudPath(FilePathTextBox.Text);

    /// <summary>
    /// Local browsing is allowed when the control overrides the restriction or the global context
    /// permits local files.
    /// </summary>
    private bool IsLocalAllowed => OverrideLocalRestriction || JaldaLinContext.AllowLocalFiles;

    public FileType PriorityFileType { get; set; }

    public FileUsage FileUsage { get; set; }

    public bool IsDirectory { get; set; }

    private bool _AllowFileEdit = true;

    /// <summary>
    /// The edit (OpenFile) action is offered only when the current path has a non-blank UNC form.
    /// </summary>
    protected bool FileEditEnabled => !string.IsNullOrWhiteSpace(FilePath.UncPath);

    /// <summary>
    /// With an empty baseline, the next lost focus raises FilePathChanged for any non-empty path
    /// that does not match it.
    /// </summary>
    public void ResetFilePathFocus() => FilePathOnFocus = string.Empty;

    public bool AllowFileEdit
    {
        get => _AllowFileEdit;
        set
        {
            _AllowFileEdit = value;
            RefreshCommandDropDown(); // refresh dropdown
        }
    }
    public bool SuspendFocusBasedNotification { get; set; }
    /// <summary>
    /// True only while RefreshLabelPath writes the text box; the TextChanged and LostFocus handlers
    /// check it to avoid storing or announcing their own updates.
    /// </summary>
    private bool _Refresh;
    public string DirectoryDefaultTag = "GeneralDirectory";

    #region Event Handlers
    /// <summary>
    /// Records the text at focus time; FilePathTextBoxLostFocus compares against it to decide
    /// whether to raise FilePathChanged.
    /// </summary>
    private void FilePathTextBoxGotFocus(object sender, EventArgs e) => FilePathOnFocus = FilePathTextBox.Text;


    public void RefreshCommandDropDown()
    {
        ProcessDropdownItems();
    }

    private void FileTextBoxAndButton_Load(object sender, EventArgs e)
    {
        // In the designer, the dropdown is left as the constructor built it.
        if (DesignMode)
        {
            return;
        }
        RefreshCommandDropDown();
    }

    #endregion

    #region Helper methods
    private Hashtable _DropdownItems;
    List<IFileAction> DropDownActionItems;

    /// <summary>
    /// Rebuilds the name-to-action table and the popup menu from DropDownActionItems, applying
    /// three filters. Folder mode drops OpenFile. Cloud deployments drop the two browser command
    /// types by class name. OpenFile is also dropped when editing is disallowed or there is no UNC
    /// path. The button is hidden when nothing remains.
    /// </summary>
    protected virtual void ProcessDropdownItems()
    {
        // The table is recreated before the null check, so after an early return lookups find
        // nothing rather than stale entries.
        _DropdownItems = new Hashtable();
        var DropDownText = new List<string>();

        if (DropDownActionItems == null)
        {
            return;
        }

        var DropdownItemsToRemoveOnCloud = new[] { "OpenFolderBrowserCommand", "OpenFileBrowserCommand" };

        foreach (var Item in DropDownActionItems)
        {
            string name = Item.GetType().Name;

            if (IsDirectory && Item is OpenFile)
            {
                continue;
            }

            if (JaldaLinContext.IsCloudDeployment && DropdownItemsToRemoveOnCloud.Contains(name))
            {
                continue;
            }

            if (!AllowFileEdit || !FileEditEnabled)
            {
                // Compares by display text against a freshly built OpenFile, so any action whose
                // Text equals the edit label is filtered too.
                if (Item.Text == new OpenFile(DesignerContext?.DocumentContext).Text) continue;
            }

            // Text is the lookup key for menu clicks; Hashtable.Add throws on a duplicate key, so
            // two kept actions with identical Text cannot coexist.
            _DropdownItems.Add(Item.Text, Item);
            DropDownText.Add(Item.Text);
        }

        PopupButton.PopupContent = null;
        if (DropDownText.Count > 0)
            PopupButton.PopupContent = WPFUIHelper.GetMenuFromListString(DropDownText, splitButton_SplitButtonItemClick);

        ChangeSplitButtonVisibility(DropDownText.Count > 0);
    }

    private void ChangeSplitButtonVisibility(bool visible)
    {
        PopupButton.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
    }

    private void InitializeDropDown()
    {
        DropDownActionItems = new List<IFileAction>();
        // OpenFile is the only built-in action; others arrive through AddFileActionDropDownItem.
        DropDownActionItems.Add(new OpenFile(DesignerContext?.DocumentContext));
        ProcessDropdownItems();
        CloudSplitButton.Content = new SelmerelDynamicImage
        { Source = IconManager.ResizeImage(IconManager.GetImage(Localizable.Images.OpenFolder16), 16, 16) };

        if (JaldaLinContext.IsMac)
        {
            // A small margin is applied to the label only on Mac.
            UncPathLabel.Margin = new Thickness(1.5);
        }
    }

    #endregion

    #region Events

    private void splitButton_SplitButtonItemClick(object sender, RoutedEventArgs e)
    {
        var menuItem = sender as System.Windows.Controls.MenuItem;

        // Converts the clicked menu item's header back to its text key; a null key makes the
        // Hashtable lookup throw, which the called method catches and shows.
        CloudSplitButtonCloudSplitButtonItemClick(sender, menuItem == null ? null : menuItem.Header == null ? null : menuItem.Header.ToString());
    }


    public void AddFileActionDropDownItem(IFileAction fileActionDropDownItem)
    {
        // Removing by exact type first keeps at most one action per concrete class; the new
        // instance replaces the old one.
        RemoveFileActionDropDownItem(fileActionDropDownItem);
        DropDownActionItems.Add(fileActionDropDownItem);
        ProcessDropdownItems();
    }

    public void RemoveFileActionDropDownItem(IFileAction fileActionDropDownItem)
    {
        // Matches on exact runtime type, so subclasses of the given action's type are not removed.
        DropDownActionItems.RemoveAll(i => i.GetType() == fileActionDropDownItem.GetType());
        ProcessDropdownItems();
    }

    /// <summary>Performs the file action that belongs to the selected dropdown item.</summary>
    /// <param name="sender">The event source.</param>
    /// <param name="itemselected">Information about the selected item.</param>
    private void CloudSplitButtonCloudSplitButtonItemClick(object sender, string itemselected)
    {
        try
        {
            // The indexer returns null for an unknown text, so an unmatched key (for example
            // "Browse Cloud Files" when no action uses that text) does nothing.
            var command = _DropdownItems[itemselected] as IFileAction;
            // Actions receive the FilePath object itself, read through the dependency property
            // getter.
            command?.Perform(FilePath);
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(ex);
        }
    }

    /// <summary>Handles the 'PopupOpening' event of the 'CloudSplitButton' control.</summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">An <see cref="T:QuaneniaSoftware.Windows.CancelRoutedEventArgs" /> instance containing the event data.</param>
    private async void CloudSplitButton_PopupOpening(object sender, QuaneniaSoftware.Windows.CancelRoutedEventArgs e)
    {
        try
        {
            // With items present, the method returns and leaves the event uncancelled so the popup
            // opens; with no items, it runs the file selection flow instead.
            if (_DropdownItems.Count > 0)
            {
                return;
            }

            // Open FileSelect dialog
            if (await GetFilePathAsync())

                RaiseFilePathChangedEvent();
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(ex);
        }
    }



    private string FilePathOnFocus;

    /// <summary>
    /// FilePathTextBoxTextChanged - on value changed, check if valid file - save to FilePath
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void FilePathTextBoxFilePathTextChanged(object sender, EventArgs e)
    {
        // Strips line breaks and surrounding quotes from pasted paths; when this changes the text,
        // the assignment re-enters this handler, and the nested call finds nothing left to strip.
        FilePathTextBox.Text = FilePathTextBox.Text.Replace("\r\n", string.Empty).Trim('\"');

        // Programmatic refreshes update only the label and must not write back into FilePath or
        // raise events.
        if (_Refresh)
        {
            RefreshLabelInfoOnUnc();
            return;
        }

        if (IsCloudPathRestricted())
        {
            InfoBoxWPF.ShowError(string.Format(Localizable.Messages.P0IsNotSupportedOnTheCurrentLicense.Text,
                Localizable.Strings.CloudConnectorsModuleName));
            // Clearing the box re-enters this handler with empty text, which then stores an empty
            // path.
            FilePathTextBox.Text = string.Empty;
            return;
        }

        // Every accepted keystroke updates FilePath and raises FilePathChanged immediately;
        // LostFocus later resolves the text to a physical path.
        FilePath.SetPath(FilePathTextBox.Text, true);

        RefreshLabelInfoOnUnc();
        RaiseFilePathChangedEvent();
    }

    private bool IsCloudPathRestricted()
    {
        // The license check runs on every call, including for non-cloud text, before the result is
        // combined.
        bool isLicensed = JaldaLinContext.Client.LicenseManager.IsItemLicensed("SharedWebConnection");

        bool allowCloud = JaldaLinContext.IsCloudDeployment || isLicensed;

        // Restricted only when the text is a cloud path and neither a cloud deployment nor the
        // license allows it.
        return IsCloudPath && !allowCloud;
    }

    /// <summary>
    /// FilePathTextBoxLostFocus - if the file path is relative - convert it to absolute one
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    /// 
    private void FilePathTextBoxLostFocus(object sender, EventArgs e)
    {
        if (_Refresh)
        {
            return;
        }

        try
        {
            // If we swith to another form while this control has focus - the notification must NOT happen.
            if (SuspendFocusBasedNotification) return;
            // Quotes are removed before resolution; an empty result means the text is kept as
            // typed.
            var physicalPath = FilePath.GetPhysicalPath(FilePathTextBox.Text.Replace("\"", ""),
                DesignerContext?.DocumentContext);

            FilePath.SetPath(string.IsNullOrEmpty(physicalPath) ? FilePathTextBox.Text : physicalPath, true);
            RefreshLabelInfoOnUnc();
            // When FilePathOnFocus is null, the null-conditional yields null, which is not equal
            // to false, so no event fires. Otherwise it fires only when EqualsCi reports the
            // stored path differs from the text at focus time.
            if (FilePathOnFocus?.EqualsCi(FilePath.Path) == false)
            {
                RaiseFilePathChangedEvent();
            }
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(ex);
        }
    }
    #endregion Events

    #region Methods

    /// <summary>
    /// Refresh - Sets the control default values after the TabControl freezes the contents on load
    /// </summary>
    /// 
    public void RefreshLabelPath()
    {
        // The flag must be cleared afterwards, because the handlers it guards ignore all text
        // changes while it is set.
        _Refresh = true;

        FilePathTextBox.Text = _FilePath.Path;

        _Refresh = false;
    }

    /// <summary>
    /// Shows the full UNC path when it fits. Example: with ActualWidth 500, the limit is
    /// (int)(500/5)*4 = 400, so a 350-wide text stays as is. Otherwise it shows "Cloud Provider:"
    /// plus a provider name for cloud paths, or a path shortened with a length argument of
    /// (int)(500/6) = 83.
    /// </summary>
    public void RefreshLabelInfoOnUnc()
    {
        UncPathLabel.Text = FilePath.UncPath;
        UncPathLabel.UpdateLayout();
        // Measuring with infinite space gives the text's natural width, which is compared against
        // the available width.
        UncPathLabel.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
        var titleSize = new Size(UncPathLabel.DesiredSize.Width, UncPathLabel.DesiredSize.Height);
        if (titleSize.Width < (int)(ActualWidth / 5) * 4)
        {
            return;
        }
        var providerName = string.Empty;
        if (DesignerContext?.DocumentContext != null && !string.IsNullOrWhiteSpace(FilePath.UncPath))
        {
            try
            {
                if (CloudPath.IsCloudPath(FilePath.UncPath))
                {
                    var info = CloudPath.GetWebInfo(FilePath.UncPath, DesignerContext?.DocumentContext, false);
                    // Local providers get no name, so their paths fall through to the shortened
                    // display.
                    providerName = info.ProviderType == FSProviderType.Local ? string.Empty : info?.ProviderType.GetDescription();
                }
                else
                {
                    providerName = string.Empty;
                }

                // A path that FilePath.IsUncPath accepts always clears the provider name, even if
                // the cloud check matched.
                if (FilePath.IsUncPath(FilePath.UncPath))
                {
                    providerName = string.Empty;
                }
            }
            catch (TransferException)
            {
                // Ignore transfer exceptions, they are expected to happen sometimes when the file is not accessible
            }
        }
        if (!string.IsNullOrEmpty(providerName))
        {
            // Replaces the UNC text set above with the provider label.
            UncPathLabel.Text = CloudProvider + " " + providerName;
        }
        else
        {
            UncPathLabel.Text = Selmerel.Core.Common.GetShortDisplayFileName(FilePath.UncPath, (int)(ActualWidth / 6));
        }
    }

    public event EventHandler<EventArgs> FilePathChanged;

    /// <summary>
    /// Listeners run first; the dropdown is rebuilt afterwards because the edit action's
    /// availability depends on the new UncPath.
    /// </summary>
    protected virtual void RaiseFilePathChangedEvent()
    {
        FilePathChanged?.Invoke(this, EventArgs.Empty);
        RefreshCommandDropDown();
    }

    private async void CloudSplitButtonClick(object sender, EventArgs e)
    {
        try
        {
            // The file dialog opens when the text is not a cloud path and local files are allowed,
            // or when this is a cloud deployment. Example: cloud text on a desktop deployment goes
            // to the license check and then to a browse action looked up by text.
            if (!(!IsCloudPath && IsLocalAllowed || JaldaLinContext.IsCloudDeployment))
            {
                if (IsCloudPathRestricted())
                {
                    InfoBoxWPF.ShowError(string.Format(Localizable.Messages.P0IsNotSupportedOnTheCurrentLicense.Text,
                        Localizable.Strings.CloudConnectorsModuleName));
                    return;
                }

                if (this.IsDirectory)
                {
                    // Dispatches by display text, so this works only if an action whose Text is
                    // "Browse Cloud Folders" has been added.
                    CloudSplitButtonCloudSplitButtonItemClick(this, BrowseFolders);
                    return;
                }

                CloudSplitButtonCloudSplitButtonItemClick(this, BrowseFiles);
                return;
            }

            // Open FileSelect dialog
            if (await GetFilePathAsync())

                RaiseFilePathChangedEvent();
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(ex);
        }
    }


    public async Task<bool> IsFilePathValid()
    {
        if (string.IsNullOrEmpty(FilePathTextBox.Text))
        {
            InfoBoxWPF.Show(Localizable.Messages.FilePathMustBeProvided.Text);
            return false;
        }

        if (!Core.Common.IsFilePathValid(FilePathTextBox.Text))
        {
            InfoBoxWPF.Show(Localizable.Messages.FilePathIsInvalid.Text);
            return false;
        }

        if (FileUsage == FileUsage.Read && !await FilePath.FileExistsAsync(FilePathTextBox.Text))
        {
            InfoBoxWPF.Show(Localizable.Messages.FileDoesNotExist.Text);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Desktop deployments use the local file dialog and cloud deployments use the file browser;
    /// only the listed exception types are reported here, and others reach the caller's catch.
    /// </summary>
    async Task<bool> GetFilePathAsync()
    {
        try
        {
            if (!JaldaLinContext.IsCloudDeployment)
            {
                return await HandleLocalFileSelectionAsync();
            }
            else
            {
                return await HandleCloudFileSelectionAsync();
            }
        }
        catch (Exception ex)
        when (ex is IOException || ex is InvalidOperationException || ex is ArgumentException || ex is CPException)
        {
            InfoBoxWPF.ShowError(ex);
            return false;
        }
    }

    private async Task<bool> HandleLocalFileSelectionAsync()
    {
        // Must run before the initial directory is computed, because it may clear FilePath.Path,
        // which makes GetInitialDirectoryAsync fall back to the saved default.
        var fileSelector = InitializeFileSelector();

        await SetInitialDirectoryForFileSelectorAsync(fileSelector);

        // Any result other than OK, such as cancel, leaves FilePath untouched and reports no
        // change.
        if (fileSelector.Show() != MessageBoxResult.OK)
        {
            return false;
        }

        if (!Core.Common.IsFilePathValid(fileSelector.FilePath))
        {
            InfoBoxWPF.Show(Localizable.Messages.InvalidFilePath.Text);
            return false;
        }

        UpdateFilePathsBasedOnSelection(fileSelector);
        UpdateUIAfterSelection();
        return true;
    }

    private async Task<bool> HandleCloudFileSelectionAsync()
    {
        var options = new FileBrowserOptions
        {
            Context = DesignerContext?.DocumentContext ?? JaldaLinContext.Client.ProjectController?.GetProjectContext() ?? JaldaLinContext.Client.ResourceCatalogContext,
            Usage = FileUsage,
            IsDirectory = IsDirectory,
            PriorityFileType = PriorityFileType,
            FileTypes = FileTypes,
            DirectoryDefaultTag = DirectoryDefaultTag
        };

        var filePath = await GetFilePathUIWPF.FileBrowserInvoker.GetFilePathAsync(options);

        // A blank result means the browser was dismissed without a choice.
        if (String.IsNullOrWhiteSpace(filePath))
            return false;

        if (!Core.Common.IsFilePathValid(filePath))
        {
            InfoBoxWPF.Show(Localizable.Messages.InvalidFilePath.Text);
            return false;
        }

        UpdateCloudFilePathBasedOnSelection(filePath);

        UpdateUIAfterSelection();

        return true;
    }

    private FileSelectionDialogWPF InitializeFileSelector()
    {
        // Trims the stored path in place, so FilePath itself changes before any dialog is shown.
        FilePath.Path = FilePath?.Path?.Trim();

        // The empty third argument is passed as the dialog's last constructor parameter.
        var fileSelector = new FileSelectionDialogWPF(FileTypes, FileUsage, string.Empty);

        fileSelector.MultiSelect = MultiSelect;
        fileSelector.IsDirectory = IsDirectory;

        // if path contains illegal characters - use default initial directory
        if (CloudHelper.ContainsIllegalChars(FilePath.Path))
            FilePath.Path = String.Empty;

        return fileSelector;
    }

    private async Task SetInitialDirectoryForFileSelectorAsync(FileSelectionDialogWPF fileSelector)
    {
        string initialDir = await GetInitialDirectoryAsync();

        if (!string.IsNullOrEmpty(initialDir))
        {
            fileSelector.InitialDirectory = initialDir;
        }
    }

    /// <summary>
    /// Resolves the start folder: the default saved under DirectoryDefaultTag when there is no
    /// path, the path itself in folder mode when it exists, otherwise its parent directory, and the
    /// saved default again when there is no parent.
    /// </summary>
    private async Task<string> GetInitialDirectoryAsync()
    {
        if (FilePath == null || string.IsNullOrEmpty(FilePath.Path))
        {
            return Common.DefaultManager.GetDefault(DirectoryDefaultTag);
        }

        if (IsDirectory && await FilePath.DirectoryExistsAsync(FilePath.Path))
        {
            return FilePath.Path;
        }

        string directoryName = FilePath.GetDirectoryName(FilePath.Path, true);

        return string.IsNullOrEmpty(directoryName)
            ? Common.DefaultManager.GetDefault(DirectoryDefaultTag)
            : directoryName;
    }

    private void UpdateCloudFilePathBasedOnSelection(string filepath)
    {
        // Remembers the chosen folder under the tag, so the next browse without a path starts
        // there.
        Common.DefaultManager.SetDefault(DirectoryDefaultTag, FilePath.GetDirectoryName(filepath, true));

        FilePath.SetPath(filepath, true);
        // Assigning the text box also runs the TextChanged handler while it is attached, which
        // stores the same text into FilePath and raises FilePathChanged.
        FilePathTextBox.Text = FilePath.UncPath;
    }

    private void UpdateFilePathsBasedOnSelection(FileSelectionDialogWPF fileSelector)
    {
        Common.DefaultManager.SetDefault(DirectoryDefaultTag, FilePath.GetDirectoryName(fileSelector.FilePath, true));

        if (MultiSelect)
        {
            // In multi-select mode FilePaths receives every selection, and the text box shows them
            // joined with "; ".
            FilePaths = fileSelector.FilePaths.Select(path => new FilePath { Path = path }).ToArray();
            FilePathTextBox.Text = string.Join("; ", fileSelector.FilePaths);
            return;
        }

        FilePath.SetPath(fileSelector.FilePath, true);
        FilePathTextBox.Text = FilePath.UncPath;
    }

    private void UpdateUIAfterSelection()
    {
        RefreshLabelInfoOnUnc();
    }

    public void SetTextBoxTextAndFocus(string path)
    {
        // Resolves the text currently in the box, not the argument; the argument is used only when
        // that resolution is empty.
        var physicalPath = FilePath.GetPhysicalPath(FilePathTextBox.Text, DesignerContext?.DocumentContext);
        FilePathTextBox.Text = String.IsNullOrEmpty(physicalPath) ? path : physicalPath;
        // Assigning through the dependency property runs SetFilePath, whose RefreshLabelPath
        // rewrites the text box with the new path's Path.
        FilePath = new FilePath(path, true);
        FilePathTextBox.Focus();
    }

    public void UncPathLabelVisibility(bool isVisible)
    {
        UncPathLabel.Visibility = isVisible ? Visibility.Visible : Visibility.Collapsed;
    }
    #endregion Methods

    /// <summary>
    /// Hides the base Clean and detaches only the button click and popup-opening handlers; the text
    /// box handlers are left to Unloaded.
    /// </summary>
    public new void Clean()
    {
        CloudSplitButton.Click -= CloudSplitButtonClick;
        PopupButton.PopupOpening -= CloudSplitButton_PopupOpening;
    }

    public void UpdateSettingsForConnectionControls(int val)
    {
        // Only right-to-left layouts are adjusted; in other layouts the width argument is ignored.
        if (Localizable.RTL)
        {
            FilePathTextBox.Width = val;
            UncPathLabel.Width = val;
            FilePathTextBox.TextAlignment = TextAlignment.Right;
            UncPathLabel.VerticalAlignment = VerticalAlignment.Top;
            UncPathLabel.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            UncPathLabel.FlowDirection = FlowDirection.RightToLeft;
        }
    }

    #region Localization

    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();
    }

    #endregion

    #region Inner Classes

    /// <summary>
    /// The edit action: opens the current path in the data viewer. Its Text also serves as its
    /// identity when ProcessDropdownItems filters items.
    /// </summary>
    class OpenFile : FileActionBase
    {
        public OpenFile(IFileContext context) : base(context)
        {
        }

        public override void Perform(FilePath filePath)
        {
            // Opens the UNC form of the path with the document context given at construction.
            JaldaLinContext.DataViewer.OpenFile(filePath.UncPath, Context);
        }

        public override string Text
        {
            get
            {
                // This localized label is the menu text and the key stored in the dropdown table.
                return Localizable.Controls.FilePathTextBoxAndButtonControl_EditButton_Text;
            }
        }
    }
    #endregion

}
