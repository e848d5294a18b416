/*
 * Two enums: the source a layout is built from, where Default is the zero value, and the default
 * mode for a source or destination layout.
 */
namespace Selmerel.Transfer.UiSupport
{
    public enum LayoutBuildingProcess
    {
        Default,
        ConvertFromExistingSourceLayout,
        ConvertFromExistingDestinationLayout,
        ConvertFromExistingDataFlowLayout,
        BuildFromSampleFile,
        BuildFromDbInfo,
        BuildFromSpecFile,
        LoadPersistedFile
    }

    public enum LayoutBuildingDefaultMode
    {
        SourceDefault,
        DestinationDefaultTransfer,
        DestinationDefaultDataFlow,
    }
}
