/*
 * Runs a catalog AI flow as a tool call. The model's arguments become a tree of mapped parameters,
 * which is serialized to XML and attached to a job that the host starts through its queue. Execute
 * awaits the flow's exit and sets ToolCallResult to the error message, the process ID, or one
 * entry of the flow's returned variables. ParseJson walks nested JSON recursively, so objects and
 * arrays keep their shape as MappedParameterObject and MappedParameterArray nodes. The flow
 * document is loaded from the deployment archive once and cached in _aiAgent.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataContracts.AI.MCP;
using Selmerel.Core.AI.Tools;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Server;
using Selmerel.Transfer.Workflow;
using Microsoft.Extensions.Logging;

namespace Selmerel.AI.Tools
{
    internal class AiAgentExecuter : ArtifactExecuterBase
    {
        private AiFlowDocument _aiAgent;
        /// <summary>
        /// Loaded lazily on first use; the cast means the artifact's file must hold an AI flow
        /// document.
        /// </summary>
        protected AiFlowDocument AiAgent => _aiAgent ??= (AiFlowDocument)Archive.LoadFlowDocument(CatalogArtifact.FilePath.UncPath);

        public AiAgentExecuter(ResourceCatalogArtifact catalogArtifact, AiAgentSession session) : base(catalogArtifact, session)
        {
        }

        public override CatalogArtifactType ArtifactType => CatalogArtifactType.AiAgent;

        public override async Task Execute(FunctionDefinition function)
        {
            // Chat agents are refused before any parameter mapping or job start, so nothing is
            // queued for them.
            if (AiAgent.IsChatAgent)
            {
                throw new InvalidOperationException(
                    "AI Flow cannot contain input/output nodes when executed from the server.");
            }

            List<MappedParameter> mappedParameters = new List<MappedParameter>();

            foreach (var functionParameter in function.Parameters)
            {
                // The reason argument that comes with an MCP tool call is not a flow input, so it
                // is left out of the mapping.
                if (functionParameter.Name == Selmerel.Core.AI.AiConstants.McpToolCallReasonParameter)
                {
                    continue;
                }

                // Handle complex object types (JsonElement objects) - convert to JsonObject for nested parameter mapping
                if (functionParameter.Value is JsonElement element && element.ValueKind == JsonValueKind.Object)
                {
                    var mappedParameterObject = new MappedParameterObject
                    {
                        ObjectName = "Input",
                        ParameterName = functionParameter.Name,
                    };

                    // The element is re-parsed from its JSON text because ParseJson walks the
                    // JsonNode model rather than JsonElement.
                    var jsonObject = (JsonObject)JsonNode.Parse(element.ToString())!;
                    // An object node always yields a List<MappedParameter>, so this assigns its
                    // children; for example {"city":"x"} under parameter loc gives one
                    // MappedParameterInfo with ObjectName loc and ParameterName city.
                    if (ParseJson(jsonObject, functionParameter.Name) is List<MappedParameter> mappedParameters1)
                    {
                        mappedParameterObject.Value = mappedParameters1;
                    }

                    mappedParameters.Add(mappedParameterObject);
                    continue;
                }

                // Handle JsonElement array types - convert to JsonArray for nested parameter mapping
                if (functionParameter.Value is JsonElement arrayElement && arrayElement.ValueKind == JsonValueKind.Array)
                {
                    var mappedParameterArray = new MappedParameterArray
                    {
                        ObjectName = "Input",
                        ParameterName = functionParameter.Name,
                    };

                    var jsonArray = (JsonArray)JsonNode.Parse(arrayElement.ToString())!;
                    // Array nodes come back as a List<MappedParameterObject>, with one entry for
                    // each non-null item.
                    if (ParseJson(jsonArray, functionParameter.Name) is List<MappedParameterObject> mappedParameterList)
                    {
                        mappedParameterArray.Value = mappedParameterList;
                    }

                    mappedParameters.Add(mappedParameterArray);
                    continue;
                }

                // Handle primitive types and strings
                var mappedParameter = new MappedParameterInfo
                {
                    ObjectName = "Input",
                    ParameterName = functionParameter.Name,
                    Value = functionParameter.Value?.ToString(),
                };

                mappedParameters.Add(mappedParameter);
            }

            // The job carries the flow document, its path, the serving host and the mapped
            // parameters as XML; it uses the session's user when present and otherwise the current
            // user.
            var job = new Job(AiAgent, CatalogArtifact.FilePath.UncPath)
            {
                Host = Host,
                UserInfo = Session.UserInfo ?? UserInfo.CurrentUser,
                MappedParametersXml = XmlConverter.ClassObjectToXml(mappedParameters),
            };

            // Setting ParentSessionId ties the flow run to the calling agent session.
            job.JobOptions = new JobOptions()
            {
                AiFlowOptions = new AiFlowRunOptions()
                {
                    ParentSessionId = Session.SessionId
                }
            };

            // The cast means this executer needs a host that is a TransferServer;
            // StartJobViaQueueMessage returns the process ID that WaitForFlowExecution then tracks
            // until exit.
            var transferServer = (TransferServer)Host;
            var processId = transferServer.StartJobViaQueueMessage(job);
            var exitTask = new WaitForFlowExecution(Host, processId);
            var exitInfo = await exitTask.WaitForExit();
            // A failed run is reported back to the model as a JSON-serialized string, with the
            // message in quotes, rather than thrown.
            if (exitInfo is {ErrorInfo: not null})
            {
                string errorResponse = $"There was an error running the AI flow : {exitInfo.ErrorInfo.Message}";
                ToolCallResult = JsonSerializer.Serialize(errorResponse);
                return;
            }

            // A missing exit info or an empty or whitespace variables payload leaves aiFlowData
            // null.
            var aiFlowData = string.IsNullOrWhiteSpace(exitInfo?.RawInputOutputVariablesJson) ? null : JsonSerializer.Deserialize<AgentStateData>(exitInfo.RawInputOutputVariablesJson);
            if (aiFlowData == null)
            {
                // Without returned variables, the only result available is the process ID.
                ToolCallResult = processId.ToString();
                return;
            }

            // Only the entry at index 1 of Referenced is serialized as the tool result.
            ToolCallResult = JsonSerializer.Serialize(aiFlowData.Referenced[1]);
        }

        /// <summary>
        /// Converts a JsonNode into the mapped-parameter model. Objects give a
        /// List&lt;MappedParameter&gt;, arrays give a List&lt;MappedParameterObject&gt;, any other
        /// node gives its ToString text, and a null node gives null. parentName becomes the
        /// ObjectName of every child created at this level, so nesting is recorded by name:
        /// {"a":{"b":1}} parsed under p gives an object (p,a) whose child is (a,b).
        /// </summary>
        private object? ParseJson(JsonNode? node, string parentName)
        {
            if (node == null)
            {
                return null;
            }

            //Object Type
            if (node is JsonObject o)
            {
                var mappedParameters = new List<MappedParameter>();
                foreach (var (key, value) in o)
                {
                    MappedParameter mappedParameter = null;
                    if (value is JsonObject o1)
                    {
                        var parameterObject = new MappedParameterObject
                        {
                            ObjectName = parentName,
                            ParameterName = key,
                        };

                        if (ParseJson(value, key) is List<MappedParameter> mappedSubParameters)
                        {
                            parameterObject.Value = mappedSubParameters;
                        }

                        mappedParameter = parameterObject;
                    }
                    else if (value is JsonArray a)
                    {
                        var parameterArray = new MappedParameterArray
                        {
                            ObjectName = parentName,
                            ParameterName = key,
                        };

                        // A nested array becomes a MappedParameterArray whose Value holds one
                        // object entry for each non-null item, all named after this key.
                        if (ParseJson(value, key) is List<MappedParameterObject> mappedSubParameters)
                        {
                            parameterArray.Value = mappedSubParameters;
                        }

                        mappedParameter = parameterArray;
                    }
                    else
                    {
                        var mappedItemParameter = new MappedParameterInfo()
                        {
                            ObjectName = parentName,
                            ParameterName = key,
                        };

                        // Leaf values also go through ParseJson, so a JSON null yields a null
                        // Value and any other scalar yields its text.
                        mappedItemParameter.Value = ParseJson(value, key);

                        mappedParameter = mappedItemParameter;
                    }

                    mappedParameters.Add(mappedParameter);
                }

                return mappedParameters;
            }

            //Array Type
            if (node is JsonArray arrayNode)
            {
                var mappedParameters = new List<MappedParameterObject>();
                foreach (var subNode in arrayNode)
                {
                    // Null array items are skipped, so the result can be shorter than the array.
                    if (subNode == null) continue;

                    // Array items have no key of their own, so ParameterName is empty and
                    // ObjectName repeats the array's name.
                    var parameterObject = new MappedParameterObject
                    {
                        ObjectName = parentName,
                        ParameterName = string.Empty,
                    };

                    // Only object items produce children here; a scalar item returns a string,
                    // which does not match this pattern, so that entry keeps no Value.
                    if (ParseJson(subNode, parentName) is List<MappedParameter> mappedSubParameters)
                    {
                        parameterObject.Value = mappedSubParameters;
                    }

                    mappedParameters.Add(parameterObject);
                }
                return mappedParameters;
            }

            return node?.ToString();
        }
    }
}
