/*
 * Lists the kinds of change a data prep modify step can make, and declares the validation contract
 * that its property controls implement.
 */
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.DataPrepModify;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF
{
    public enum ModificationOperationTypes
    {
        /// <summary>
        /// Each EnumDescription text is the same as its member name.
        /// </summary>
        [Core.EnumDescription("DataType")]
        DataType,
        
        [Core.EnumDescription("Header")]
        Header,

        [Core.EnumDescription("Value")]
        Value
    }
}

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.DataPrepModify
{
    public interface IModifyPropertiesControl
    {
        bool ValidateControl();
    }
}
