/*
 * Settings for starting a job: a shared-resource job file path, its parameter info, and a server
 * name and port.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public interface IFlowItemDataStartJob : IFlowItemData
    {
        #region Properties

        FlowDocumentParameterInfo ParameterInfo { get; set; }
        SharedResourceFilePath JobFilePath     { get; set; }
        string ServerName { get; set; }
        int ServerPort { get; set; }
        #endregion
    }
}
