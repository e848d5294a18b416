/*
 * Collects values for a node's state fields over several chat turns, using two language-model
 * clients. In each ProcessIteration, the parser client, held to a JSON schema of the node's state,
 * pulls values for the still-empty fields out of the latest user message. The non-blank values are
 * written into CurrentState. If fields remain, the generator client writes a follow-up question
 * that is sent to the chat. IsComplete becomes true once no field is empty, or after three
 * iterations that filled nothing.
 */
using Selmerel.Core;
using Selmerel.Transfer.AiAgent;
using Newtonsoft.Json;
using Selmerel.DataTransfer.AIFeatures;
using Betalgo.Ranul.OpenAI.ObjectModels.RequestModels;
using Betalgo.Ranul.OpenAI.ObjectModels.SharedModels;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace Selmerel.Transfer.AiAgent;

internal class AiMultiFieldCollector
{
	private AiAgentNode Node;

	/// <summary>
	/// Counts iterations that left the number of missing fields unchanged; the code here only
	/// increments it.
	/// </summary>
	private int _retryCount;

	/// <summary>
	/// Placeholder {0} receives the missing fields as JSON.
	/// </summary>
	private const string GenerateNextPrompt =
		"You are an AI assistant helping a user provide information step by step.\r\n" +
		"\r\n" +
		"Information still needed:\r\n" +
		"{0}\r\n" +
		"\r\n" +
		"Generate a friendly, conversational prompt to ask the user for the next piece of information.\r\n" +
		"Focus on 1-2 missing fields at a time, starting with the most important ones.\r\n" +
		"If the user has provided some information but it needs clarification, mention that.\r\n" +
		"Keep your response concise and clear.";

	/// <summary>
	/// Placeholder {0} receives the missing fields as JSON, and {1} receives the text of the last
	/// user message.
	/// </summary>
	private const string ExtractInformationPrompt =
		"\r\n" +
		"You are an AI assistant helping a user provide information step by step.\r\n" +
		"\r\n" +
		"Information still needed:\r\n" +
		"{0}\r\n" +
		"\r\n" +
		"Respoonse from user with data:\r\n" +
		"{1}\r\n" +
		"\r\n" +
		"Extract the information needed from the user's response.\r\n" +
		"If the user provides more than one piece of information, ask for one at a time.\r\n" +
		"If the user provides irrelevant information, ask for the correct information.\r\n" +
		"Keep your response concise and clear.";

	private CDataObject CurrentState { get; set; }

	private AiAgentSession Session { get; }

	private LlmClient RequestGeneratorLlm { get; set; }

	private LlmClient InputParserLlm { get; set; }

	public AiMultiFieldCollector(AiAgentNode node, AiAgentSession session, CDataObject state)
	{
		Node = node;
		CurrentState = state;
		Session = session;

		var cancellationTokenSource = new CancellationTokenSource();
		var llmFactory = new LlmClientFactory(cancellationTokenSource);

		RequestGeneratorLlm = llmFactory.CreateClient("RequestGeneratorLlm", AiProviderType.OpenAi, "gpt-4o", 0.3, null);

		var responseFormat = CreateResponseFormat();
		// The parser client gets the schema response format so that its reply can be mapped back
		// onto the state layout.
		InputParserLlm = llmFactory.CreateClient("InputParserLlm", AiProviderType.OpenAi, "gpt-4o", 0.3, responseFormat);
	}

	public async Task<CDataObject> ProcessIteration(AiAgentSession session)
	{
		var missingFields = GetMissingFields(CurrentState);
		var beforeMissingFieldCount = missingFields.Count;

		// Step 1: Parse user input and update state
		await ParseUserInputUsingLlm(missingFields);

		// Step 2: Check if we're done

		missingFields = GetMissingFields(CurrentState);
		var afterMissingFieldCount = missingFields.Count;

		// Example: 3 missing before and 3 after counts as a retry, 3 before and 2 after does not,
		// and 0 after never does.
		if (afterMissingFieldCount > 0 && beforeMissingFieldCount == afterMissingFieldCount)
		{
			_retryCount++;
		}

		// Step 3: Generate follow-up question if needed

		if (!IsComplete)
		{
			await RequestInputFromUser(missingFields, session);
		}
		return CurrentState;
	}

	/// <summary>
	/// Recomputed on every read, so it reflects the state after the latest parse.
	/// </summary>
	public bool IsComplete { get => GetMissingFields(CurrentState).Count == 0 || _retryCount >= MaxRetries; }

	int MaxRetries { get; set; } = 3;

	private ResponseFormat CreateResponseFormat()
	{
		var responseFormat = new ResponseFormat
		{
			Type = "json_schema",
			JsonSchema = new()
			{
				Name = "StructuredResponse",
				Strict = true,
			}
		};

		// The schema comes from the metadata of the session state stored under this node's name.
		var jsonSchema = BaseLayoutToSchema.Convert(Session.GetState(Node.Name)?.Meta, "object");
		responseFormat.JsonSchema.Schema = System.Text.Json.JsonSerializer.Deserialize<PropertyDefinition>(jsonSchema);

		return responseFormat;
	}

	private List<FieldResponseFormat> GetMissingFields(CDataObject currentState)
	{
		var missingFields = new List<FieldResponseFormat>();
		// State values are matched to layout fields by index. A value counts as present only if it
		// is a non-blank string.
		for (int i = 0; i < Node.ItemData.StateLayout.Fields.Count; i++)
		{
			var field = Node.ItemData.StateLayout.Fields[i];
			var value = currentState[i] as string;

			if (value == null || string.IsNullOrWhiteSpace(value))
			{
				var fieldFormat = new FieldResponseFormat
				{
					Name = field.Name,
					Description = field.Description,
					Value = string.Empty
				};

				missingFields.Add(fieldFormat);
			}
		}

		return missingFields;

	}

	private async Task ParseUserInputUsingLlm(List<FieldResponseFormat> missingFields)
	{
		var missingFieldsJson = JsonConvert.SerializeObject(missingFields);
		var lastMessage = Session.Context.Memory.Messages.LastUserMessageText;
		var prompt = string.Format(ExtractInformationPrompt, missingFieldsJson, lastMessage);
		var json = await InputParserLlm.GetCompletionAsync(prompt);
		var recordObject = new RecordObject(CurrentState);

		// A blank model reply skips the conversion, so nothing new is copied.
		if (!string.IsNullOrWhiteSpace(json))
		{
			var node = JsonNode.Parse(json);
			BaseLayoutToSchema.ConvertBack(node, recordObject);
		}

		for (int i = 0; i < Node.ItemData.StateLayout.Fields.Count; i++)
		{
			var field = Node.ItemData.StateLayout.Fields[i];
			var pair = recordObject.NameValues.FirstOrDefault(keyValuePair => keyValuePair.Key == field.Name);
			
			// Only non-blank extracted values are written, so a field filled earlier keeps its
			// value when the reply leaves it out.
			if (!string.IsNullOrWhiteSpace(pair?.Value?.ToString()))
			{
				CurrentState[i] = pair.Value;
			}
		}
	}

	private async Task RequestInputFromUser(List<FieldResponseFormat> missingFields, AiAgentSession session)
	{
		var missingFieldsJson = JsonConvert.SerializeObject(missingFields);
		var prompt = string.Format(GenerateNextPrompt, missingFieldsJson);
		var response = await RequestGeneratorLlm.GetCompletionAsync(prompt);

		// A blank reply sends no follow-up message.
		if (!string.IsNullOrWhiteSpace(response))
		{
			var followUpMessage = session.BuildOutputMessage(response, MessageSource.AssistantAgent, Node.Name);
			await Session.Context.ChatUi.SendMessage(followUpMessage);
		}
	}
}
