/*
 * Serializable queue message that carries a data preview request together with its tenant name.
 */
using Selmerel.DataContracts.Server.Server_Interfaces;

namespace Selmerel.Core;

[Serializable]
public class PreviewDataRequestQueueMessage: IQueueMessage,IHasHostname
{
    public string TenantName { get; set; }
    public PreviewDataRequest PreviewDataRequest { get; set; }
}
