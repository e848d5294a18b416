/*
 * Holds what one running agent needs: its user, client and session ids, its state, the LLM client
 * registry, a chat UI channel, a parser and conversation memory. Three constructors fill these in
 * different ways. The first takes everything from a live process context and its parent session.
 * The second builds a standalone context around a new session Guid, with an optional verification
 * mode. The third binds to a given host and session Guid. Only the first sets ProcessContext, and
 * Job and GetNode both read it, so they need a context built that way.
 */
using System;
using Selmerel.Core;
using Selmerel.Transfer.Server;
using Newtonsoft.Json;

namespace Selmerel.Transfer.AiAgent
{
    public class AiAgentContext
    {
        public readonly Guid ClientId;

        /// <summary>
        /// The session id comes from the job id, and the chain builds the state for this user. Chat
        /// and memory use the parent session's Guid instead, so they follow the parent session
        /// rather than the job.
        /// </summary>
        public AiAgentContext(AiProcessContext context, AiAgentSession parentSession)
        {
            ProcessContext = context;
            User = context.UserInfo;
            ClientId = context.ClientId;
            SessionId = context.Job.Id;
            State = context.Chain.BuildAgentState(User);
            Llm = new LlmClientRegistry(context.CancellationTokenSource);
            _ParentSession = parentSession;
            ChatUi = new AiChatUi(ClientId, SessionId, parentSession,ProcessContext.CancellationTokenSource);
            Parser = new Parser(this);
            Memory = new LlmMemoryContext(context.Job.Host,
                _ParentSession.SessionId, 
                50, 
                Llm.SummarizationClient);
        }

        internal Selmerel.Transfer.Server.Job Job => ProcessContext.Job;
        
        /// <summary>
        /// The user is empty and one new Guid serves as both the chat and the memory session.
        /// Memory has no host here. With forVerification set, the registry is created in
        /// verification mode and memory gets no summarization client.
        /// </summary>
        public AiAgentContext(Guid clientId, long sessionId, DynamicDataObject state=null,bool forVerification = false)
        {
            SessionId = sessionId;
            ClientId = clientId;
            User = new UserInfo();
            Llm = new LlmClientRegistry(new(), forVerification:forVerification); 
            var sessionGuid = Guid.NewGuid();
            ChatUi = new AiChatUi(ClientId, SessionId, sessionGuid, new());
            State = state ?? new DynamicDataObject(new MetaObject("State"));
            Parser = new Parser(this);
            Memory = new LlmMemoryContext(null,sessionGuid, 50, forVerification ? null : Llm.SummarizationClient);
        }

        /// <summary>
        /// SessionId is fixed at -1, so every chat message sent from this context carries -1 as its
        /// AiAgentJobId. Chat and memory share the supplied sessionGuid.
        /// </summary>
        public AiAgentContext(IServerComponentHost host, Guid clientId, Guid sessionGuid, DynamicDataObject state=null)
        {
            SessionId = -1;
            ClientId = clientId;
            User = new UserInfo();
            Llm = new LlmClientRegistry(new(), false);
            ChatUi = new AiChatUi(ClientId, SessionId, sessionGuid, new());
            State = state ?? new DynamicDataObject(new MetaObject("State"));
            Parser = new Parser(this);
 
            Memory = new LlmMemoryContext(host, sessionGuid, 50, Llm.SummarizationClient);
        }

        internal AiAgentNode GetNode(string nodeName)
        {
            return ProcessContext.Chain.Nodes[nodeName];

        }


        private AiProcessContext ProcessContext { get; }
        public long SessionId { get; set; }
        public UserInfo User { get; init; }
        public AiChatUi ChatUi { get; }

        [JsonIgnore]
        public LlmClientRegistry Llm { get; }

        public Parser Parser { get; }

        public DynamicDataObject State { get; }

        public LlmMemoryContext Memory { get; }

        public AiAgentSession _ParentSession { get; set; }
        public AiAgentSessionBase _ParentSessionBase { get; set; }
    }
}
