/*
 * Base for wizard pages that each edit one data-prep command. Subclasses implement BuildControl to
 * load a command and CurrentCommandInstance to produce one, and they may override validation and
 * cancel handling, which by default accept and do nothing. Variable data set on the page is passed
 * on to the nested forms control when that control supports it.
 */
using System.Collections.ObjectModel;
using Selmerel.Core;
using Selmerel.DataTransfer.Dataflow_and_Workflow.Dataprep;
using Selmerel.Parsers.Atl;
using Selmerel.BaseControls;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard;

public abstract class DataPrepBaseControlWPF : WizardPageFlowBaseWPF, IDataPrepCommandControl, ISupportVariableData
{
    /// <summary>
    /// Stays -1 until a caller assigns the command's position.
    /// </summary>
    public int CommandIndex { get; set; } = -1;
    public abstract AtlCommand CurrentCommandInstance { get; }

    private IDataObject _VariableData { get; set; }
    public virtual bool isPanelValid()
    {
        return true;
    }

    public virtual void OnCancelChanges()
    {}

    public virtual bool SupportsDestinationDataset => false;

    public IDataObject VariableData
    {
        get => _VariableData;
        // Each assignment is forwarded at once, so the nested control sees the new value without a
        // separate call.
        set
        {
            _VariableData = value;
            AssignVariableDataToNestedControl();
            
        }
    }

    private void AssignVariableDataToNestedControl()
    {
        if (formsControl is ISupportVariableData nestedControl)
        {
            nestedControl.VariableData = VariableData;
        }
    }

    public ObservableCollection<DataPrepUICommandInfo> CommandList { get; set; }
    public abstract void BuildControl(AtlCommandInfo commandInfo);

    protected DataPrepBaseControlWPF()
    {
        // Every page starts with a minimum width of 400.
        MinWidth = MinimumWidth;
    }
    
    private const int MinimumWidth = 400;
}
