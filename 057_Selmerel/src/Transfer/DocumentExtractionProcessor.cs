/*
 * Sends a record's input text through a chain of LLM prompts and turns the final reply, read as
 * JSON, into an output record. Process skips blank input and blank replies without raising any
 * output. ProcessPrompts runs the prompts in list order, blocks on each call and returns only the
 * last reply.
 */
using Newtonsoft.Json;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.DataTransfer.AIFeatures;
using Selmerel.DataContracts;
using Selmerel.DataContracts.PythonServer;

namespace Selmerel.Transfer
{
	internal class DocumentExtractionProcessor : AsyncSetProcessorBase
	{
		private readonly DataflowItemDataLlmGeneration _itemData;
		private readonly DataflowRuntimeContext _context;

		public DocumentExtractionProcessor(DataflowItemDataLlmGeneration itemData, DataflowRuntimeContext context)
			: base(itemData.Name)
		{
			_context = context;
			_itemData = itemData;
		}

		public override void Process(IDataflowTask task)
		{
			var inputText = task.Mapped.GetReferenced(0).GetValue(0) as string;
			if (string.IsNullOrWhiteSpace(inputText))
			{
				return;
			}

			string jsonOutput = ProcessPrompts(inputText);
			if (string.IsNullOrWhiteSpace(jsonOutput))
			{
				return;
			}

			// The JSON is read against the second outbound object, at index 1.
			var outputObject = RecordObject.ReadFromJson(_itemData.OutboundMeta.GetReferencedAt(1), jsonOutput);
			RaiseTaskCompleted(outputObject);
		}

		private string ProcessPrompts(string text)
		{
			var response = string.Empty;

			// Select is lazy, so each ResolvePrompt call reads response as the previous loop pass
			// left it.
			var prompts = _itemData.Prompts
				.Select(p => ResolvePrompt(p, text, response));

			foreach (var prompt in prompts)
			{
				var aiResponse = this.GetAiResponse(prompt).GetAwaiter().GetResult();
				response = aiResponse;
			}

			return response;
		}

		private string ResolvePrompt(Prompt prompt, string text, string previousResponse)
		{
			return prompt.Text;
		}

		private async Task<string> GetAiResponse(string prompt)
		{
			var processor = new OpenAiProcessor(
				promptManager: null,
				sdk: null,
				options: null,
				providerType: "OpenAi");

			// Each prompt gets a new processor, and the run's cancellation token is passed to the
			// API call.
			var aiResponse = await processor.GetResultFromAPI(
				prompt, 
				_context.CancellationToken);
			return aiResponse;
		}
	}
}
