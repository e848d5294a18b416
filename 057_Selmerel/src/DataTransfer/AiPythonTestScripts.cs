/*
 * Runs embedded Python scripts through PythonNetManager. Named .NET objects are passed in as
 * Python variables, and the script's outputVariable is read back as a typed result.
 * SendMessageIntegration gives the chat message a random agent job id and runs an interactive chat
 * loop. GetDpWindowInfoIntegration builds a client context request inside Python and returns the
 * client's reply packet. Each executor call creates a new PythonNetManager.
 */
using Selmerel.DataContracts.Chat;
using Selmerel.DataContracts.Python;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Server.Grpc;

namespace Selmerel.DataTransfer;

 public class AiPythonTestScripts
    {
        private GrpcMessage PythonChatCodeExecutor(ChatMessageDTO messageContent, string pythonCode)
        {
            var pythonNetManager = new PythonNetManager(logger:new PythonServerEnvironmentLogger());
            // The context is built from the message's ClientId and AiAgentJobId, so
            // SendMessageIntegration must set the job id before calling here.
            var agentContext = new AiAgentContext(messageContent.ClientId, messageContent.AiAgentJobId);
            // The keys are the global names the script reads, such as agent_context.
            var pythonVariables = new Dictionary<string, object>
            {
                { "messageContent", messageContent },
                {"agent_context", agentContext}
            };
            // The third argument names the Python variable that is read back and converted to
            // GrpcMessage after the script finishes.
            var result = pythonNetManager.RunPythonCode<GrpcMessage>(pythonCode, pythonVariables, "outputVariable");
            return result;
        }
        
        public GrpcMessage SendMessageIntegration(ChatMessageDTO messageContent)
        {
            Random random = new Random();
            // This builds a 64-bit id from two random 32-bit values, with the first shifted into
            // the high half. The second is cast to uint so that a negative value fills only the
            // low half. For example, -1 becomes 0xFFFFFFFF, whereas sign extension would set all
            // 64 bits.
            var aiAgentJobId = ((long)random.Next(int.MinValue, int.MaxValue) << 32) | (uint)random.Next(int.MinValue,
                int.MaxValue);
            messageContent.AiAgentJobId = aiAgentJobId;
            // The script sends a greeting and passes each user reply to the classification LLM. It
            // sends the answer back until the user types End, so the result is the final End
            // message.
            string pythonScript =
                """
                userMessage = agent_context.ChatUi.SendMessage("Ask me anything. (Type 'End' to exit)")
                outputVariable = userMessage;
                while(outputVariable.Content != "End"):
                    response = agent_context.Llm.ClassificationLlm.GetResult(outputVariable.Content)
                    outputVariable = agent_context.ChatUi.SendMessage(response)

                """;
            var response = PythonChatCodeExecutor(messageContent, pythonScript);
            return response;
        }

        
        private AiResponsePacket PythonContextCodeExecutor(Guid clientId, string pythonCode)
        {
            var pythonNetManager = new PythonNetManager(logger:new PythonServerEnvironmentLogger());
            // Only clientId is exposed to this script.
            var pythonVariables = new Dictionary<string, object>
            {
                { "clientId", clientId }
            };
            var result = pythonNetManager.RunPythonCode<AiResponsePacket>(pythonCode, pythonVariables, "outputVariable");
            return result;
        }
        
        public AiResponsePacket GetDpWindowInfoIntegration(ChatMessageDTO messageContent)
        {
           // The script creates an AiRequestPacket for GetAiDataPrepWindowInfo with a fresh
           // RequestId and one "options" parameter. It sends the packet through AiClientContext.
           const string pythonScript = """
                                        import uuid
                                        from typing import List, Optional
                                        import clr
                                        clr.AddReference("System")
                                        clr.AddReference("System.Collections")
                                        from System import Guid

                                        # Now you can import the List class
                                        from System.Collections.Generic import List
                                        from Selmerel.Transfer.AiAgent import AiParameter  # Adjust namespace as needed

                                        aiClientContext = AiClientContext()
                                        aiContextRequest = AiRequestPacket()
                                        aiContextRequest.ClientId = clientId
                                        aiContextRequest.MethodName = "GetAiDataPrepWindowInfo"
                                        aiContextRequest.RequestId = Guid.NewGuid()
                                        parameters_list = List[AiParameter]()
                                        parameter = AiParameter("options", "AiDataPrepWindowOptions", AiDataPrepWindowOptions())
                                        parameters_list.Add(parameter)
                                        aiContextRequest.Parameters = parameters_list
                                        outputVariable = aiClientContext.RequestClientContext(aiContextRequest)
                                        """;
           // Only the message's ClientId is used here.
           var response = PythonContextCodeExecutor(messageContent.ClientId, pythonScript);
           return response;
        }
        
    }
