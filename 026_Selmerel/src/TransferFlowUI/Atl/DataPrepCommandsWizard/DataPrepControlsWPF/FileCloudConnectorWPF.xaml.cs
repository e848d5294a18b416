/*
 * Wraps FileTextBoxButtonControl in a single path picker. Most properties pass straight through to
 * the inner control. Setting DesignerContext, FileContext or IsDirectory rebuilds a browse file or
 * browse folder entry in the inner control's action drop-down, but only when the
 * "SharedWebConnection" item is licensed. The inner control's path changes are forwarded as this
 * control's FilePathChanged only while it is loaded, and OpenBrowserCommandWPF raises the same
 * event after a browse.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Packaging;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF;

public partial class FileCloudConnectorWPF : BaseUserControlWPF
{
    /// <summary>
    /// Holds the browse action most recently added to the drop-down. Each call to
    /// InstantiateOpenBrowserCommand replaces it.
    /// </summary>
    private OpenBrowserCommandWPF _OpenFileBrowser;

    public FileCloudConnectorWPF()
    {
        InitializeComponent();
        Initialize();
        CustomInitialization();
        Loaded += OnLoaded;
        Unloaded += OnUnloaded;
    }

    /// <summary>
    /// Subscribing on Loaded and unsubscribing on Unloaded keeps one handler per load cycle. Path
    /// changes made while unloaded are not forwarded.
    /// </summary>
    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        FileTextBoxButtonControl.FilePathChanged += FileTextBoxButtonControlOnFilePathChanged;
    }

    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
        FileTextBoxButtonControl.FilePathChanged -= FileTextBoxButtonControlOnFilePathChanged;
    }

    private void FileTextBoxButtonControlOnFilePathChanged(object sender, EventArgs e)
    {
        RaiseFilePathChanged();
    }

    private void Initialize()
    {
        FileTextBoxButtonControl.AllowFileEdit = true;
        FileTextBoxButtonControl.AllowSkinning = true;
        FileTextBoxButtonControl.ApplyControlFormatting = false;
        FileTextBoxButtonControl.DesignerContext = null;
        FileTextBoxButtonControl.DirectoryDefaultTag = "GeneralDirectory";
        FileTextBoxButtonControl.FileContext = null;
        FileTextBoxButtonControl.FilePathLabelText = "File Path:";
        FileTextBoxButtonControl.IsDirectory = false;
        FileTextBoxButtonControl.Name = "FileTextBoxButtonControl";
        FileTextBoxButtonControl.SuspendFocusBasedNotification = false;
        FileTextBoxButtonControl.TabIndex = 0;
        FileTextBoxButtonControl.SetMarginAndWidthOfFilePathLabel(3, 0, 0, 0, 97);
    }

    private void CustomInitialization()
    {
        // In the designer the method stops here and strings are not localized.
        if (DesignMode)
        {
            return;
        }

        LocalizeStrings();
    }

    public void Clean()
    {
        CleanAll(this);
    }

    public DesignerContext DesignerContext
    {
        get => (DesignerContext)FileTextBoxButtonControl.DesignerContext;

        set
        {
            // A null value is ignored, so the previous context and its browse action stay in
            // place.
            if (value is null)
            {
                return;
            }

            // The context is stored before the action is built, and the new action uses the
            // context's DocumentContext.
            FileTextBoxButtonControl.DesignerContext = value;
            InstantiateOpenBrowserCommand(value.DocumentContext);
        }
    }

    public bool OverrideLocalRestriction
    {
        get => FileTextBoxButtonControl.OverrideLocalRestriction;
        set => FileTextBoxButtonControl.OverrideLocalRestriction = value;
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public virtual IFileContext FileContext
    {
        get => FileTextBoxButtonControl.FileContext;

        set
        {
            if (value is null)
            {
                return;
            }

            FileTextBoxButtonControl.FileContext = value;
            InstantiateOpenBrowserCommand(value);
        }
    }

    public FileUsage FileUsage
    {
        get => FileTextBoxButtonControl.FileUsage;
        set => FileTextBoxButtonControl.FileUsage = value;
    }

    public FileType[] FileTypes
    {
        get => FileTextBoxButtonControl.FileTypes;
        set => FileTextBoxButtonControl.FileTypes = value;
    }

    public string DirectoryDefaultTag
    {
        get => FileTextBoxButtonControl.DirectoryDefaultTag;
        set => FileTextBoxButtonControl.DirectoryDefaultTag = value;
    }

    public virtual bool IsDirectory
    {
        get => FileTextBoxButtonControl.IsDirectory;
        set
        {
            FileTextBoxButtonControl.IsDirectory = value;
            // The action is rebuilt with FileContext, or with the DesignerContext's
            // DocumentContext when FileContext is null; if neither is set, null is passed on.
            InstantiateOpenBrowserCommand(FileContext ?? DesignerContext?.DocumentContext);
        }
    }

    public bool AllowFileEdit
    {
        get => FileTextBoxButtonControl.AllowFileEdit;
        set => FileTextBoxButtonControl.AllowFileEdit = value;
    }

    public bool SuspendFocusBasedNotification
    {
        get => FileTextBoxButtonControl.SuspendFocusBasedNotification;
        set => FileTextBoxButtonControl.SuspendFocusBasedNotification = value;
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public FilePath FilePath
    {
        get => FileTextBoxButtonControl.FilePath;
        set => FileTextBoxButtonControl.FilePath = value;
    }

    public FileType PriorityFileType
    {
        get => FileTextBoxButtonControl.PriorityFileType;
        set => FileTextBoxButtonControl.PriorityFileType = value;
    }

    public event EventHandler<EventArgs> FilePathChanged;

    /// <summary>
    /// Builds the action that matches IsDirectory. It passes an action of the opposite kind,
    /// created from FileContext, to RemoveFileActionDropDownItem, then adds the new one. Without
    /// the license item nothing is created and the drop-down is left as it was.
    /// </summary>
    private void InstantiateOpenBrowserCommand(IFileContext fileContext)
    {
        if (!JaldaLinContext.Client.LicenseManager.IsItemLicensed("SharedWebConnection"))
        {
            return;
        }
        
        _OpenFileBrowser = OpenBrowserCommandWPF.CreateInstance(fileContext, this, IsDirectory);

        if (_OpenFileBrowser is null)
        {
            return;
        }

        _OpenFileBrowser.FilePathControl = this;

        FileTextBoxButtonControl.RemoveFileActionDropDownItem(OpenBrowserCommandWPF.CreateInstance(FileContext, this,
            !IsDirectory));

        FileTextBoxButtonControl.AddFileActionDropDownItem(_OpenFileBrowser);
    }

    /// <summary>
    /// Public so the browse commands can raise it. It does nothing when there are no subscribers,
    /// and the sender is this wrapper rather than the inner control.
    /// </summary>
    public void RaiseFilePathChanged()
    {
        if (FilePathChanged == null)
        {
            return;
        }

        FilePathChanged(this, EventArgs.Empty);
    }

    /// <summary>
    /// Upper-cases a lower-case drive letter: "c:\data" becomes "C:\data". A string of length 2 or
    /// less, such as "c:", comes back as it was, and so does "d:/x" because its third character is
    /// not a backslash.
    /// </summary>
    private static string HandleDriveLetterCase(string filePathText)
    {
        bool characterLengthCheck = filePathText.Length > 2;

        if (!characterLengthCheck || string.IsNullOrEmpty(filePathText))
        {
            return filePathText;
        }

        bool driveLetterCheck = filePathText[1].Equals(':') && filePathText[2].Equals('\\');
        bool caseCheck = char.IsLower(filePathText[0]);

        if (characterLengthCheck && driveLetterCheck && caseCheck)
        {
            filePathText = filePathText[0].ToString().ToUpper() + filePathText.Substring(1);
        }

        return filePathText;
    }
}
