/*
 * Drop-down actions that open a file or folder browser for a FileCloudConnectorWPF. CreateInstance
 * picks the folder subclass when isDirectory is true and the file subclass otherwise. The two
 * differ only in their menu text. Perform reads the control's current settings into browser
 * options, shows the browser, writes the chosen path into the control's text box and raises its
 * FilePathChanged.
 */
using static Selmerel.BaseControls.GetFilePathUIWPF;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.WindowsControls;
using Selmerel.Transfer;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF;

public abstract class OpenBrowserCommandWPF : FileActionBase
{
    protected OpenBrowserCommandWPF(IFileContext context, FileCloudConnectorWPF control) : base(context)
    {
        FilePathControl = control;
    }

    public DesignerContext DesignerContext { get; set; }

    public FileCloudConnectorWPF FilePathControl { get; set; }

    public static OpenBrowserCommandWPF CreateInstance(IFileContext context, FileCloudConnectorWPF control, bool isDirectory)
    {
        if (isDirectory)
        {
            return new OpenFolderBrowserCommandWPF(context, control);
        }

        return new OpenFileBrowserCommandWPF(context, control);
    }
    
    /// <summary>
    /// Options are read from the control each time Perform runs, so later changes to file types,
    /// usage or IsDirectory take effect without building a new action.
    /// </summary>
    public override void Perform(FilePath filePath)
    {
        var fileBrowserOptions = new FileBrowserOptions
        {
            FileTypes = FilePathControl.FileTypes,
            Usage = FilePathControl.FileUsage,
            FilePath = filePath.Path,
            Context = Context,
            DirectoryDefaultTag = FilePathControl.DirectoryDefaultTag,
            IsDirectory = FilePathControl.IsDirectory,
            PriorityFileType = FilePathControl.PriorityFileType
        };

        var path = FileBrowserInvoker.GetFilePath(fileBrowserOptions);

        // A null result leaves the text untouched and raises no event.
        if (path is null)
        {
            return;
        }
        
        // The text is set before the event is raised, so subscribers run after the control holds
        // the chosen path.
        FilePathControl.FileTextBoxButtonControl.SetTextBoxTextAndFocus(path);
        FilePathControl.RaiseFilePathChanged();
    }
}

public class OpenFileBrowserCommandWPF : OpenBrowserCommandWPF
{
    public OpenFileBrowserCommandWPF(IFileContext context, FileCloudConnectorWPF control) : base(context, control)
    {
        
    }
    
    public override string Text => Selmerel.Localization.Localizable.Commands.FlowCommandBrowseFiles.MenuItemText;
}

public class OpenFolderBrowserCommandWPF : OpenBrowserCommandWPF
{
    public OpenFolderBrowserCommandWPF(IFileContext context, FileCloudConnectorWPF control) : base(context,control)
    {
    }

    public override string Text => Selmerel.Localization.Localizable.Commands.FlowCommandBrowseFolder.MenuItemText;
}
