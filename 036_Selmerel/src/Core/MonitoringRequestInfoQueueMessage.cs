/*
 * Serializable queue message that carries a monitoring request together with its tenant name.
 */
using Selmerel.DataContracts.Server.Server_Interfaces;

namespace Selmerel.Core;

[Serializable]
public class MonitoringRequestInfoQueueMessage: IQueueMessage, IHasHostname
{
    public string TenantName { get; set; }
    public MonitoringRequestInfo MonitoringRequestInfo { get; set; }
}
