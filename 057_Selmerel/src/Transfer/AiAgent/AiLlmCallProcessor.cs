/*
 * Runs an LLM call node of an agent flow as a small state machine that the flow re-enters until
 * the call finishes. When streaming is enabled, ProcessPrompt sends the reply to the user in
 * throttled chunks. Otherwise, depending on Mode, it sends the prompt, records interactions
 * through LlmInteractionService, executes tool calls and saves their results, or parks the node
 * until user text arrives through AcceptUserInput. GetSuccessors reads the Mode that is left
 * behind: Completed follows the outgoing links, and WaitingForInput or LlmCall returns this node
 * so that it runs again. GetUserInput requests are queued and handled one per pass, before the
 * model is called again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.Json;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Core.AI.Tools;
using Selmerel.DataContracts;
using Selmerel.DataTransfer.AIFeatures.AiAgent.Nodes;
using Selmerel.DataTransfer.AIFeatures.AiAgent;
using Selmerel.DataTransfer.AIFeatures.Interfaces;
using Selmerel.Transfer.Server.Interaction;
using Selmerel.DataTransfer;
using ModelContextProtocol.Client;

namespace Selmerel.Transfer.AiAgent;


internal class AiLlmCallProcessor : AiLlmCallProcessorBase, IAiAcceptsUserInput, IProvidesSuccessors, IHasParallelFlag
{
   #region Properties
   protected override AiTemplate Template => LlmData.Template;
   
   /// <summary>
   /// Mode persists across passes on this processor instance; GetSuccessors resets it to FirstCall
   /// after every completed call.
   /// </summary>
   private LlmCallProcessMode Mode { get; set; }

   private Guid? _currentToolCallId = null;
   
   /// <summary>
   /// GetUserInput calls from the model wait here in arrival order; each pass of
   /// TryProcessPendingInputCalls takes one.
   /// </summary>
   private Queue<FunctionDefinition> InputFunctionCalls { get; } = new();
   
   private readonly AiAgentNode _node;
   #endregion
   
   #region Constructor
   public AiLlmCallProcessor(AiProcessContext context, AiAgentNode node)
     : base(context, node)
   {
       _node = node;
   }

   private AiFlowItemDataLlmCall LlmData => (AiFlowItemDataLlmCall)_node.ItemData;
   #endregion
   
   #region Users Input
   /// <summary>
   /// AcceptUserInput completes this source; HandleWaitingForInputMode replaces it before every
   /// wait, so a result from an earlier wait is not reused.
   /// </summary>
   private TaskCompletionSource<string> _tcs = new();
   #endregion

   #region Streaming
   /// <summary>
   /// Streams the model reply to the user. Prompt and model name are written to the node state
   /// first, and the full reply is written in the finally block, so Response holds the text
   /// received so far even when streaming fails.
   /// </summary>
   private async Task ProcessStreaming(AiAgentSession session, AiTemplate resolved)
   {
       var state = session.GetState(_node.Name) ?? throw new InvalidOperationException();

       state.SetValue("Prompt", resolved.ResolvedText);
       state.SetValue("LlmName", LlmData.LlmName);
       
       var fullMessage = new StringBuilder();
       
       var currentChunk = new StringBuilder();

       var lastSent = DateTime.MinValue;
       var messageInterval = TimeSpan.FromMilliseconds(500);

       var isFirstMessage = true;

       // The same message object is reused for every send; only its text, streaming state and, on
       // error, its type change.
       var message = session.BuildOutputMessage(string.Empty, MessageSource.Assistant, _node.Name);;

       try
       {
           await foreach (var chunk in session.GetStreamingResultAsync(LlmData.Template.Llm, resolved.ResolvedText))
           {
               fullMessage.Append(chunk);
               currentChunk.Append(chunk);

               var now = DateTime.UtcNow;

               // Pending text is flushed after 500 ms, after 200 ms once more than 50 characters
               // are pending, or immediately past 200 characters. Because lastSent starts at
               // MinValue, the first non-empty chunk is sent immediately. After that, a
               // 60-character buffer is sent once more than 200 ms have passed since the last
               // send.
               var sendInterval = currentChunk.Length > 50
                   ? TimeSpan.FromMilliseconds(200)
                   : messageInterval;

               if ((now - lastSent > sendInterval && currentChunk.Length > 0) ||
                   currentChunk.Length > 200)
               {
                   message.Message = currentChunk.ToString();

                   // The first send is tagged Start and later ones Streaming, so the receiver can
                   // tell a new reply from a continuation.
                   if (isFirstMessage)
                   {
                       message.StreamingState =
                           MessageStreamingState.Start;

                       isFirstMessage = false;
                   }
                   else
                   {
                       message.StreamingState =
                           MessageStreamingState.Streaming;
                   }

                   await session.SendOutputMessage(message);

                   currentChunk.Clear();
                   lastSent = now;
               }
           }

           // A reply that fits in one chunk is sent with state None instead of Start plus
           // End.
           if (currentChunk.Length > 0)
           {
               message.Message = currentChunk.ToString();

               message.StreamingState = isFirstMessage
                   ? MessageStreamingState.None
                   : MessageStreamingState.End;

               await session.SendOutputMessage(message);
           }
           else if (!isFirstMessage)
           {
               // All text was already flushed, so an empty End message closes the open stream; if
               // nothing was sent at all, neither branch sends anything.
               message.Message = currentChunk.ToString();
               message.StreamingState = MessageStreamingState.End;

               await session.SendOutputMessage(message);
           }
       }
       catch (Exception e)
       {
           // Once part of the reply has reached the user, the error is reported on the same
           // message as an Error and swallowed, and ProcessPrompt then marks the call Completed.
           // Before any send, the exception is rethrown.
           if (!isFirstMessage)
           {
               message.Message = "Error during streaming: " + e.Message;
               message.MessageType = AiMessageType.Error;
               await session.SendOutputMessage(message);

               return;
           }

           throw;
       }
       finally
        {
            state.SetValue("Response", fullMessage.ToString());
        }
   }
   #endregion
   
   #region IProcessPrompt Implementation
   protected override async Task ProcessPrompt(AiAgentSession session, AiTemplate resolved)
   {
       // A streamed call finishes in a single pass: this path handles no tool calls or input
       // requests, and Mode goes straight to Completed.
       if (LlmData.StreamResponseToUser)
       {
           await ProcessStreaming(session, resolved);
           Mode = LlmCallProcessMode.Completed;
           
           return;
       }
       
       await ProcessBasedOnMode(session, resolved);
   }

   private async Task ProcessBasedOnMode(AiAgentSession session, AiTemplate resolved)
   {
       // FirstCall notifies listeners that the prompt is being sent and then takes the shared LLM
       // path. WaitingForInput only blocks for the user. Any other mode, such as LlmCall after a
       // tool round, goes to the LLM path directly.
       switch (Mode)
       {
           case LlmCallProcessMode.FirstCall:
               await session.Listeners.OnSendPromptToLlm(session, Node.Name, resolved.ResolvedText ?? throw new ArgumentNullException(nameof(resolved.ResolvedText)));

               await ProcessLlmInteraction(session, resolved);
               break;
           case LlmCallProcessMode.WaitingForInput:
               await HandleWaitingForInputMode(session);
               break;
           default:
               await ProcessLlmInteraction(session, resolved);
               break;
       }
   }

   private async Task HandleWaitingForInputMode(AiAgentSession session)
   {
       // After the input is saved, Mode becomes LlmCall, so GetSuccessors reschedules this node
       // and the next pass calls the model again.
       _tcs = new TaskCompletionSource<string>();
       await WaitForInput(session);

       Mode = LlmCallProcessMode.LlmCall;
   }

   private async Task ProcessLlmInteraction(AiAgentSession session, AiTemplate resolved)
   {
       // Queued GetUserInput calls take priority: while any remain, each pass executes one and
       // returns without calling the model.
       if (await TryProcessPendingInputCalls(session))
           return;

       // Only the FirstCall pass stores the resolved prompt as a System interaction.
       if (Mode == LlmCallProcessMode.FirstCall)
       {
           await AddToRepository(session, resolved.ResolvedText ?? throw new ArgumentNullException(nameof(resolved.ResolvedText)), MessageSource.System);
       }

       var response = await GetLlmResponse(session, Mode);

       await ProcessLlmResponse(session, response, resolved);
   }

   private async Task<bool> TryProcessPendingInputCalls(AiAgentSession session)
   {
       if (InputFunctionCalls.Count == 0)
           return false;

       var inputFunction = InputFunctionCalls.Dequeue();

       // The raw arguments of the GetUserInput call are recorded as an Assistant interaction
       // before the tool runs.
       await AddToRepository(session, inputFunction.ParameterValuesRaw, MessageSource.Assistant, null,
           null);

       // The tool runs through an MCP executer built over this assembly and initialized before
       // Execute; Mode WaitingForInput then makes the next pass wait for the user's reply.
       var mcpToolExecuter = new McpToolExecuterServer(session, new Assembly[] { Assembly.GetExecutingAssembly() });

       await mcpToolExecuter.InitializeAsync();

       await mcpToolExecuter.Execute(inputFunction, _node.Name);

       Mode = LlmCallProcessMode.WaitingForInput;

       return true;
   }

   private async Task ProcessLlmResponse(AiAgentSession session, LLMCompletionResponse response, AiTemplate resolved)
   {
       // When the response carries tool calls, this method returns early if
       // TryProcessFunctionCalls reports more work. A plain answer is stored as an Assistant
       // interaction under the response's parent interaction.
       if (response.FunctionCalls?.Length > 0)
       {
           if (await TryProcessFunctionCalls(session, response))
           {
               return;
           }
       }
       else
       {
           await AddToRepository(session, response.Result ?? string.Empty, MessageSource.Assistant, null, null, response.ParentInteractionId);
       }
       
       // Reaching this point means the model gave a final answer, so the state is updated and the
       // node is marked Completed.
       await UpdateSessionState(session, response.Result, resolved);
       
       Mode = LlmCallProcessMode.Completed;
   }

   private async Task<bool> TryProcessFunctionCalls(AiAgentSession session, LLMCompletionResponse response)
   {
       var processed = false;

       _ = response.FunctionCalls ?? throw new InvalidOperationException();

       // GetUserInput calls are queued for later passes instead of being run now; all other calls
       // are executed together as one batch.
       response.FunctionCalls.Where(fc => fc.Name == "GetUserInput").ForEach(InputFunctionCalls.Enqueue);

       var otherFunctionCalls = response.FunctionCalls.Where(fc => fc.Name != "GetUserInput");

       FunctionDefinition[] functionDefinitions = otherFunctionCalls as FunctionDefinition[] ?? otherFunctionCalls.ToArray();

       // An executed tool, or any queued input request, sets Mode to LlmCall and returns true so
       // the node runs again. If there is neither, the caller treats the response as the final
       // answer.
       if (functionDefinitions.Any())
       {
           processed = true;
           Mode = LlmCallProcessMode.LlmCall;
       }

       var functionCallResults = functionDefinitions.Length == 0 
           ? Array.Empty<FunctionCallResult>() 
           : await ExecuteFunctions(session, functionDefinitions);
       
       var first = true;
       Guid? requestId = null;

       // The reason extracted from the first result's function is shown to the user and saved
       // once, as an Assistant interaction that carries all executed calls. Each tool result is
       // then saved with that interaction's id as its parent.
       foreach (var message in functionCallResults)
       {
           if (first)
           {
               var methodBuilder = new McpMethodArgumentBuilder(message.function, null);
               requestId = await SendFunctionCallToChatAndSave(session, methodBuilder.ExtractReason(), functionDefinitions, response.ParentInteractionId);
               first = false;
           }
           
           await SaveFunctionResponse(session, message, requestId);
       }

       if (InputFunctionCalls.Count > 0)
       {
           Mode = LlmCallProcessMode.LlmCall;
           processed = true;
       }

       return processed;
   }

   private async Task SaveFunctionResponse(AiAgentSession session, FunctionCallResult message, Guid? parentId = null)
   {
       await AddToRepository(session, message.Response.Content,
           MessageSource.Tool, null, message.Response.ToolCallId, parentId);
   }

   private async Task<Guid> SendFunctionCallToChatAndSave(AiAgentSession session, string reason, FunctionDefinition[] functionDefinitions, Guid? parentid = null)
   {
       await session.SendOutputMessage(reason, MessageSource.Assistant, Node.Name, functionDefinitions, AiMessageType.AiTool);

       var id = await AddToRepository(session, reason, MessageSource.Assistant, functionDefinitions, parentId: parentid);

       return id;
   }

   /// <summary>
   /// Stores one interaction for this node and session, converting any function definitions to
   /// tool-call values, and returns the id assigned by the service; callers pass that id on as a
   /// parent id.
   /// </summary>
   private async Task<Guid> AddToRepository(AiAgentSession session, string? messageContent, MessageSource role, FunctionDefinition[]? functionDefinitions = null, string? toolCallId = null, Guid? parentId = null)
   {
       var interactionService = new LlmInteractionService(session.Context.Job.Host);

       LlmInteraction interaction = new ()
       {
           UserId = session.Context.User.UserName,
           Content = messageContent,
           Role = role.GetDescription(),
           SessionId = session.SessionId,
           ToolCallValues = functionDefinitions?.Select(AToolCall.FromFunctionDefinition).ToArray(),
           ToolCallId = toolCallId,
           NodeName = _node.Name,
           ParentInteractionId = parentId
       };

       var response = await interactionService.AddInteraction(interaction);

       return response.Result.Id;
   }

   private async Task<FunctionCallResult[]> ExecuteFunctions(AiAgentSession session, IEnumerable<FunctionDefinition> otherFunctionCalls)
   {
       var functionExecuter = new FunctionBatchExecuterClient(session, Node.Name);

       var toolCallsResult = await functionExecuter.Execute(otherFunctionCalls.ToArray());

       return toolCallsResult;
   }

   /// <summary>
   /// Notifies listeners of the reply and stores response, prompt and model name in the node state.
   /// For structured-output models, the reply is parsed as JSON into the state record whose layout
   /// name equals the template name.
   /// </summary>
   private async Task UpdateSessionState(AiAgentSession session, string result, AiTemplate resolved)
   {
       var state = session.GetState(_node.Name);

       if (state == null)
       {
           throw new InvalidOperationException();
       }

       await session.Listeners.OnReceiveResponseFromLlm(session, Node.Name, result);

       state.SetValue("Response", result);
       state.SetValue("Prompt", resolved.ResolvedText);
       state.SetValue("LlmName", LlmData.LlmName);

       var jsonData = Node.ItemData;

       if (jsonData is AiFlowItemDataLlmCall llmCall && llmCall.Template.Llm.ReturnsStructuredOutput)
       {
           var i = 0;

           // The loop walks state.Referenced by index. At the matching record, a new data object
           // is built from that record's layout, filled from the parsed JSON and stored in place
           // of the old entry, and the loop stops. For example, with records Input and Output and
           // a template named Output, index 1 is replaced.
           foreach (var _ in state.Referenced)
           {
               var sObj = new CDataObject(state.Meta.Referenced[i]);

               if (sObj.Meta.Name == llmCall.Template.Name)
               {
                   var json = JsonNode.Parse(result);

                   BaseLayoutToSchema.ConvertBack(json, sObj);

                   state.Referenced[i] = sObj;

                    i++;

                   break;
               }

               i++;
           }
       }
   }
   #endregion

   #region Input Handling
   
   /// <summary>
   /// Completes the current wait with the message text; TrySetResult ignores the call if the
   /// current source already has a result.
   /// </summary>
   public virtual Task AcceptUserInput(AiAgentSession session, AiAgentMessage message)
   {
       _tcs.TrySetResult(message.Message);
       
       return Task.CompletedTask;
   }

   /// <summary>
   /// Notifies listeners, completes the job's completion source if there is one, announces the wait
   /// to the user and queues the node with the flow process. It then blocks until AcceptUserInput
   /// supplies text, which is saved as a System interaction.
   /// </summary>
   private async Task WaitForInput(AiAgentSession session)
   {
       await session.Listeners.OnWaitingForInput(session, Node.Name);

       session.AiFlowProcess?.Job.TaskCompletionSourceObject?.TrySetResult(true);

       await session.SendOutputMessage("Waiting for input",
         MessageSource.Flow, 
         Node.Name,
         null, AiMessageType.WaitingForInput);

       if (session.AiFlowProcess is not null)
       {
            await session.AiFlowProcess.EnqueueWaitingNode(Node);
       }

       await _tcs.Task;

       await AddToRepository(session, _tcs.Task.Result, MessageSource.System);
   }
   #endregion
   
   #region IProvidesSuccessors Implementation
   public bool IsParallel => false;

   /// <summary>
   /// Completed resets Mode to FirstCall, so a later visit starts a fresh call, and returns the end
   /// node of each outgoing link. The waiting and tool-round modes reschedule this node. FirstCall,
   /// or any other mode, throws.
   /// </summary>
   public IEnumerable<string> GetSuccessors(AiAgentContext context)
   {
       switch (Mode)
       {
           case LlmCallProcessMode.Completed:
               Mode = LlmCallProcessMode.FirstCall;
               return _node.OutgoingLinks.Select(item => item.End?.Name);
           case LlmCallProcessMode.WaitingForInput:
               return [Node.Name];
           case LlmCallProcessMode.LlmCall:
               return [Node.Name];
           default:
               throw new ArgumentOutOfRangeException();
       }
   }
   #endregion
}
