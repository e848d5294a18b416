/*
 * Lists the two ways a read-from-file step gets its path: by browsing, or by taking it from a
 * variable.
 */
namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.ReadFromFileControlsWPF
{
    public enum ReadFromFileOperationTypes
    {
        [Core.EnumDescription("Browse Path")]
        BrowsePath,

        [Core.EnumDescription("Path from Variable")]
        PathFromVariable
    }
}
