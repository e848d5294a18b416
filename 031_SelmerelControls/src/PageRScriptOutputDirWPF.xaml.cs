using System;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Controls;

/// <summary>   A page for the script output directory WPF. </summary>
public partial class PageRScriptOutputDirWPF
{
    /// <summary>   Initializes this object. </summary>
    public PageRScriptOutputDirWPF()
    {
        InitializeComponent();

        filePathTextBoxAndButtonWithCloudControl.FilePathChanged += FilePathTextBoxAndButtonWithCloudControl_FilePathChanged;
    }

    /// <summary>
    /// Every path change is written to the action at once; this page has no refresh guard.
    /// </summary>
    private void FilePathTextBoxAndButtonWithCloudControl_FilePathChanged(object sender, EventArgs e)
    {
        ((DataflowItemDataPyScript) Action).OutputDirectory = filePathTextBoxAndButtonWithCloudControl.FilePath.UncPath;
    }

    /// <summary>   Refreshes the view. </summary>
    protected override void RefreshView()
    {
        // Any other action type leaves the path box untouched.
        if (Action is not DataflowItemDataPyScript) { return; }

        filePathTextBoxAndButtonWithCloudControl.FilePath = new FilePath(((DataflowItemDataPyScript) Action).OutputDirectory, true);
    }
}
