/*
 * Lets a session await the next chat message for its agent job. WaitForUserInput subscribes to
 * MessageReceived, awaits a one-shot completion source, then unsubscribes. Messages for other job
 * ids are ignored. The source is created only once, so a second wait on the same instance returns
 * the first message at once.
 */
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataContracts.Interfaces;

namespace Selmerel.Transfer.AiAgent
{
    internal class AiWaitForUserInput
    {
        protected TaskCompletionSource<AiAgentMessage> _tcs;
        private IAiCommunicationManager _communicationManager;
        private AiAgentSession _session;

        public AiWaitForUserInput(AiAgentSession session, IServerComponentHost host)
        {
            _communicationManager = host?.AiCommunicationManager;
            _tcs = new TaskCompletionSource<AiAgentMessage>();
            _session = session;
        }

        public async Task<AiAgentMessage> WaitForUserInput()
        {
            _communicationManager.MessageReceived += _aiCommunicationManager_MessageReceived;
            var message = await _tcs.Task;
            _communicationManager.MessageReceived -= _aiCommunicationManager_MessageReceived;
            
            return message;
        }

        private Task _aiCommunicationManager_MessageReceived(AiAgentMessage arg)
        {
            if (_session.AgentJobId == arg.AiAgentJobId)
            {
                // TrySetResult, unlike SetResult, lets further matching messages arrive without
                // throwing.
                _tcs?.TrySetResult(arg);
            }

            return Task.CompletedTask;
        }
    }
}
