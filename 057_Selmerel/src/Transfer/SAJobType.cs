/*
 * Job type choices; CreateDataModel, not None, is the zero default.
 */
namespace Selmerel.Transfer
{
    public enum SAJobType
    {
        CreateDataModel,
        CreateDataModelAndFE,
        FEAndCreateFlows,
        None,
        CreateFlows,
        NoDatabase
    }
}
