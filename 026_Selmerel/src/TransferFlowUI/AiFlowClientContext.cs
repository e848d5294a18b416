namespace Selmerel.TransferFlowUI;

/// <summary>
/// Class AiFlowClientContext
/// </summary>
public class AiFlowClientContext : AiClientContext
{
}
