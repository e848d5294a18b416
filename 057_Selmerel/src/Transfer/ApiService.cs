/*
 * default(ApiService) is Listener, not Default, whose implicit value is 11.
 */
namespace Selmerel.Transfer;

public enum ApiService
{
    Listener,
    Landlord,
    Payment,
    Ai,
    AiProxy,
    Mcp,
    Platform,
    AgentService,
    SuperAdmin,
    DataAutoMETL,
    DataProcessingServer,
    Default,
    TransferService
}
