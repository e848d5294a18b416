/*
 * Holds the record of one finished prompt run: the prompt, the text actually sent, the input
 * objects and the completion response. CompletedPromptList only adds a helper that builds and
 * appends such records. Result is taken from the response when the record is built, and a null
 * result becomes an empty string.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.DataContracts;
using Selmerel.Core;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer
{
	public class CompletedPrompt
	{
		public CompletedPrompt(Prompt prompt, string resolvedText, IEnumerable<IDataObject> inputObjects, LLMCompletionResponse response)
		{
			Prompt = prompt;

			ResolvedText = resolvedText;
			Result = response.Result ?? string.Empty;

			// ToArray enumerates the input sequence once, here, so a lazy sequence is not re-run
			// when InputObjects is read later.
			InputObjects = inputObjects.ToArray();
			Response = response;
		}

		public Prompt Prompt { get; set; }
		public string ResolvedText { get; set; }
		public string Result { get; set; }
		public IDataObject[] InputObjects { get; set; }
		public LLMCompletionResponse Response { get; set; }
	}

	public class CompletedPromptList : List<CompletedPrompt>
	{
		public void AddPrompt(Prompt prompt, string resolvedText, IEnumerable<IDataObject> inputObjects, LLMCompletionResponse response)
		{
			Add(new CompletedPrompt(prompt, resolvedText, inputObjects, response));
		}
	}
}
