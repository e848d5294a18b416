/*
 * Binds a fine-tune dataflow item's token and deployment directory to a password box and a path
 * picker. RefreshView copies model values into both controls while _ModifiedByRefresh is set, so
 * the handlers that write edits back to the model skip those updates.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.ControlsWPF;

/// <summary>
/// Interaction logic for LLMDeploymentOptionsControlWpf.xaml
/// </summary>
public partial class LLMDeploymentOptionsControlWpf : BaseDataFlowItemEditorControlWPF
{
    /// <summary>
    /// Throws InvalidCastException if Action holds any other item type.
    /// </summary>
    private DataflowItemDataLLMFinetune CurrentInstance => (DataflowItemDataLLMFinetune)Action;

    public LLMDeploymentOptionsControlWpf()
    {
        InitializeComponent();
        InitializeEventHandlers();
    }

    private void InitializeEventHandlers()
    {
        textBoxAuthToken.LostFocus += TextBoxAuthToken_LostFocus;
        modelDeploymentDirectory.FilePathChanged += ModelDeploymentDirectory_FilePathChanged;
        Loaded += OnLoaded;
        Unloaded += OnUnloaded;
    }

    private void OnLoaded(object sender, System.Windows.RoutedEventArgs e)
    {
        // Detaching first leaves exactly one subscription per handler, both after the
        // constructor's subscription and across repeated load cycles.
        OnUnloaded(sender, e);
        textBoxAuthToken.LostFocus += TextBoxAuthToken_LostFocus;
        modelDeploymentDirectory.FilePathChanged += ModelDeploymentDirectory_FilePathChanged;
    }

    private void OnUnloaded(object sender, System.Windows.RoutedEventArgs e)
    {
        textBoxAuthToken.LostFocus -= TextBoxAuthToken_LostFocus;
        modelDeploymentDirectory.FilePathChanged -= ModelDeploymentDirectory_FilePathChanged;
    }

    protected override void RefreshView()
    {
        base.RefreshView();
        // Must be set before the assignments below, whose change events would otherwise copy the
        // values straight back into the model.
        _ModifiedByRefresh = true;
        textBoxAuthToken.Password = CurrentInstance.LLMProperties.HfToken;
        modelDeploymentDirectory.FilePath = new FilePath(CurrentInstance.LLMProperties.DeploymentDirectory, true);
        modelDeploymentDirectory.FileContext = JaldaLinContext.ProjectController?.GetProjectContext();
        _ModifiedByRefresh = false;
    }

    private void TextBoxAuthToken_LostFocus(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh) return;
        
        // The model is updated only when focus leaves the box, not on each keystroke.
        CurrentInstance.LLMProperties.HfToken = textBoxAuthToken.Password;
    }

    private void ModelDeploymentDirectory_FilePathChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh) return;
        
        // When FilePath is null, the stored directory becomes null.
        CurrentInstance.LLMProperties.DeploymentDirectory = modelDeploymentDirectory.FilePath?.Path;
    }
}
