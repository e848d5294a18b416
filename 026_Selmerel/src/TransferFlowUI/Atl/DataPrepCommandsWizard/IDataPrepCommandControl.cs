/*
 * Contract for a data prep command control that builds from Atl command info, exposes the current
 * command, and holds a command list with a settable index.
 */
using Selmerel.Core;
using Selmerel.DataTransfer.Dataflow_and_Workflow.Dataprep;
using Selmerel.Parsers.Atl;
using System.Collections.ObjectModel;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard
{
    public interface IDataPrepCommandControl
    {
        AtlCommand CurrentCommandInstance { get;  }
        ObservableCollection<DataPrepUICommandInfo> CommandList { get; set; }
        int CommandIndex { get; set; }
        void BuildControl(AtlCommandInfo commandInfo);
    }
}
