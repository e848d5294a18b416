/*
 * Each type pairs an AI-agent payload (a graph, message, report, template or function-call
 * request, or request packet) with a TenantName. All but one also implement IQueueMessage and
 * IHasHostname. Most also carry AuthToken and User through IHasAuthToken and IHasUserInfo, while
 * the two response relays carry only the message and tenant. None has behaviour: each is a plain
 * settable property bag, so the sender must fill every field the receiver reads.
 */
using Selmerel.Core;
using Selmerel.DataContracts.Chat;
using Selmerel.DataContracts.Server.Server_Interfaces;
using Selmerel.Transfer.AiAgent;
using Newtonsoft.Json;

namespace Selmerel.DataContracts
{
    /// <summary>
    /// The graph and report relays are the only ones that also carry DashboardItem metadata
    /// alongside the tenant and caller identity.
    /// </summary>
    public class AiAgentGraphRelayMessage : IQueueMessage, IHasHostname, IHasAuthToken, IHasUserInfo
    {
        public AiAgentGraph Graph { get; set; }
        public DashboardItemMetadata DashboardItem { get; set; }
        public string TenantName { get; set; }
        public string AuthToken { get; set; }
        public User User { get; set; }
    }

    public class AiAgentRelayMessage : IQueueMessage, IHasHostname, IHasAuthToken, IHasUserInfo
    {
        public Transfer.AiAgent.AiAgentMessage Message { get; set; }
        /// <summary>
        /// This is the only relay with an Action field. Every other relay has one payload per type
        /// and no selector.
        /// </summary>
        public AiMessageRelayType Action { get; set; }
        public string TenantName { get; set; }
        public string AuthToken { get; set; }
        public User User { get; set; }
    }

    /// <summary>
    /// The response and template-response relays have the same shape but are distinct types, and
    /// neither carries AuthToken or User.
    /// </summary>
    public class AiAgentResponseRelayMessage : IQueueMessage, IHasHostname
    {
        public Transfer.AiAgent.AiAgentMessage Message { get; set; }
        public string TenantName { get; set; }
    }

    public class AiAgentTemplateResponseRelayMessage : IQueueMessage, IHasHostname
    {
        public Transfer.AiAgent.AiAgentMessage Message { get; set; }
        public string TenantName { get; set; }
    }

    public class AiAgentReportRelayMessage : IQueueMessage, IHasHostname, IHasAuthToken, IHasUserInfo
    {
        public AiAgentReport Report { get; set; }
        public DashboardItemMetadata DashboardItem { get; set; }
        public string TenantName { get; set; }
        public string AuthToken { get; set; }
        public User User { get; set; }
    }

    public class AiClientProjectTemplateRequestRelayMessage : IQueueMessage, IHasHostname, IHasAuthToken, IHasUserInfo
    {
        public AiClientProjectTemplateRequest Request { get; set; }
        public string TenantName { get; set; }
        public string AuthToken { get; set; }
        public User User { get; set; }
    }

    public class AiFlowMonitoringUpdateRelayMessage : IQueueMessage, IHasHostname, IHasAuthToken, IHasUserInfo
    {
        public Transfer.AiAgent.AiFlowMonitoringUpdateRequest Request { get; set; }
        public string TenantName { get; set; }
        public string AuthToken { get; set; }
        public User User { get; set; }
    }

    public class AiFunctionCallBatchRequestRelayMessage : IQueueMessage, IHasHostname, IHasAuthToken, IHasUserInfo
    {
        public AiFunctionCallBatchRequest Request { get; set; }
        public string TenantName { get; set; }
        public string AuthToken { get; set; }
        public User User { get; set; }
    }

    /// <summary>
    /// Unlike the other relays, this one implements none of the queue or identity interfaces and
    /// has an AuthToken but no User. Code that expects IQueueMessage, IHasHostname or IHasUserInfo
    /// cannot accept it.
    /// </summary>
    public class AiFunctionCallResponseRelayMessage
    {
        public AiFunctionCallResponse Response { get; set; }
        public string TenantName { get; set; }
        public string AuthToken { get; set; }
    }

    public class AiRequestRequestPacketRelayMessage : IQueueMessage, IHasHostname, IHasAuthToken, IHasUserInfo
    {
        public AiRequestPacket Packet { get; set; }
        public string TenantName { get; set; }
        public string AuthToken { get; set; }
        public User User { get; set; }
    }

    public class AiSupportedFunctionListRelayMessage : IQueueMessage, IHasHostname, IHasAuthToken, IHasUserInfo
    {
        public AiSupportedFunctionListRequest Request { get; set; }
        public string TenantName { get; set; }
        public string AuthToken { get; set; }
        public User User { get; set; }
    }
}
