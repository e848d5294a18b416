/*
 * Runs a batch of function calls for an AI agent node and returns a result record per finished
 * call. The base executer puts every function into a processor pool and waits for all of them. The
 * client variant sends functions whose names appear among the client's additional definitions as
 * one batch request through a proxy. It runs the rest through the base pool first and returns
 * server results followed by client results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Core.AI;
using Selmerel.Core.AI.Tools;
using Selmerel.DataTransfer;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Server.Interaction;
using Newtonsoft.Json;

namespace Selmerel.Transfer.AiAgent
{
    internal class FunctionBatchExecuter
    {
        protected readonly AiAgentSessionBase _session;
        protected readonly string NodeName;

        public FunctionBatchExecuter(AiAgentSessionBase session, string nodeName)
        {
            _session = session;
            NodeName = nodeName;
        }

        /// <summary>
        /// Results are read only after WaitForAll, and their order is whatever the pool returns,
        /// which need not match the input order.
        /// </summary>
        public virtual async Task<FunctionCallResult[]> Execute(FunctionDefinition[] functions)
        {
            var processorPool = FunctionProcessorPoolFactory.CreateFunctionProcessorPool(_session);

            foreach(var function in functions) {
                processorPool.AddProcessor(function, NodeName, _session);
            }

            await processorPool.WaitForAll();

            return processorPool.GetReturnValues().ToArray();            
        }
    }


    internal class FunctionBatchExecuterClient : FunctionBatchExecuter
    {
        public FunctionBatchExecuterClient(AiAgentSessionBase session, string nodeName) : base(session, nodeName)
        {
        }

        public override async Task<FunctionCallResult[]> Execute(FunctionDefinition[] functions)
        {
            var results = new List<FunctionCallResult>(); 

            // Check if any of the functions are present in the client functions.
            // If there are no functions present in the client functions, we can execute all functions on the server.

            var allClientFunctions = McpMethodHandler.Instance.AdditionalFunctionDefinitions;
            // Matched by name only, so parameters play no part in choosing the client.
            var clientFunctions = functions.Where(f => allClientFunctions.Any(c => c.Name == f.Name)).ToList();

            // With no client match the whole batch runs in one server pool.
            if (!clientFunctions.Any())
            {
                var resultsNoClient = await base.Execute(functions);
                results.AddRange(resultsNoClient);
                return results.ToArray();
            }

            // Each input function lands in exactly one of the two lists.
            var remoteFunctions = functions.Where(f => clientFunctions.All(c => c.Name != f.Name)).ToArray();

            if (remoteFunctions.Length > 0)
            {
                var resultRemote = await base.Execute(remoteFunctions);
                resultRemote.ForEach(r =>
                {
                    results.Add(r);
                });
            }

            var client = new FunctionExecuterClientProxy(_session, NodeName);
            // Client calls start only after the server part has finished.
            var resultsClient = await client.Process(clientFunctions.ToArray());

            // A null from the proxy leaves client functions without results. Otherwise each
            // response becomes a record whose call message carries the tool call id, name and
            // JSON-serialized parameters.
            if (resultsClient != null)
            {
                resultsClient
                    .Select(r => new FunctionCallResult(
                        LlmInteraction.FromInputToolCall(r.Key.ToolCallId.ToString(), r.Key.Name, JsonConvert.SerializeObject(r.Key.Parameters), ""),
                        LlmInteraction.FromToolCallResponse(r.Key.ToolCallId.ToString(), r.Value), r.Key))
                    .ForEach(r => results.Add(r));
            }

            return results.ToArray();
        }
    }

    internal class FunctionExecuterClientProxy
    {
        private readonly string _nodeName;
        private readonly AiAgentSessionBase _session;

        public FunctionExecuterClientProxy(AiAgentSessionBase session, string nodeName)
        {
            _nodeName = nodeName;
            _session = session;
        }

        /// <summary>
        /// Keyed by function definition, so ToDictionary throws if a definition comes back twice.
        /// The result is empty when no communication manager exists and null when the response
        /// holds no list.
        /// </summary>
        internal async Task<Dictionary<FunctionDefinition, string>> Process(FunctionDefinition[] functions)
        {
            try
            {
                var request =
                    new AiFunctionCallBatchRequest(_session.ClientId, Guid.NewGuid(), functions); 
                
                RaiseFunctionStartEvent(functions);

                var callManager = JaldaLinContext.GetInstance(TenantContext.TenantName)?.AiCommunicationManager;

                if (callManager == null)
                {
                    return new Dictionary<FunctionDefinition, string>();
                }

                var response = await callManager.SendFunctionCallRequest(request);

                RaiseFunctionEndEvent(response.Responses);

                // A failure without an error message does not throw, and its responses, if any,
                // are returned.
                if (!response.Success && !string.IsNullOrEmpty(response.ErrorMessage))
                {
                    throw new Exception(response.ErrorMessage);
                }

                return response.Responses?.ToDictionary(a => a.Item1, a => a.Item2);
            }
            catch (Exception e)
            {
                // Reports the error to listeners, blocking until they finish, then rethrows.
                _session.Listeners.OnFunctionExecutionError(_session, _nodeName, e).GetAwaiter().GetResult();
                throw;
            }
        }

        private void RaiseFunctionStartEvent(FunctionDefinition[] functions)
        {
            // Each start notification catches its own failure, so one failing listener call does
            // not stop the rest.
            functions.ForEach(async f =>
            {
                try
                {
                    await _session.Listeners.OnFunctionExecutionStart(_session, _nodeName, f.Name, f.ParameterValuesRaw);
                }
                catch (Exception e)
                {
                    _session.RaiseUnhandledException(e);
                }
            });
        }

        /// <summary>
        /// List.ForEach takes an Action, so each async lambda runs unawaited. Listener failures go
        /// to the session's unhandled-exception handler, not to Process.
        /// </summary>
        private void RaiseFunctionEndEvent(List<(FunctionDefinition, string)> responses)
            => responses?.ForEach(async f =>
            {
                try
                {
                    await _session.Listeners.OnFunctionExecutionEnd(_session, _nodeName, f.Item1.Name, f.Item2);
                }
                catch (Exception e)
                {
                    _session.RaiseUnhandledException(e);
                }
            });
    }
}
