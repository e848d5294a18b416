/*
 * Marks a type that carries variable data as a settable IDataObject.
 */
using Selmerel.Core;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard
{
    public interface ISupportVariableData
    {
        IDataObject VariableData { get; set; }
    }
}
