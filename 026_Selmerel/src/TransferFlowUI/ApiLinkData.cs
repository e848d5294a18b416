/*
 * Link data for API links that adds nothing to the base link data.
 */
using Selmerel.Transfer.Server.DiagramWPF;

namespace Selmerel.TransferFlowUI;

public class ApiLinkData : BaseLinkData
{
    public ApiLinkData()
    {
    }
}
