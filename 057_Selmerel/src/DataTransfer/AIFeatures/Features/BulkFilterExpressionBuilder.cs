namespace Selmerel.DataTransfer.AIFeatures.Features;

/// <summary>
/// Builds an OQL filter expression from natural language user prompt using the OpenAI API.
/// </summary>
public class BulkFilterExpressionBuilder : OpenAiProcessor
{
	/// <summary>
	/// Gets the name of the prompt being used
	/// </summary>
	protected override string PromptName => "BulkFilterExpressionBuilder";

	/// <inheritdoc cref="OpenAiProcessor.OpenAiProcessor(AiPromptManager)"/>
	public BulkFilterExpressionBuilder(AiPromptManager promptManager, AiSdk sdk = null) : base(promptManager, sdk, null, "OpenAi")
	{
		// Temperature 0 keeps the generated filter expression as repeatable as possible for the
		// same prompt.
		Sdk.Options.Temperature = 0.0;
	}

	/// <summary>
	/// Builds a filter expression from the given user prompt.
	/// </summary>
	/// <param name="userPrompt">User Prompt</param>
	/// <returns>
	/// Returns the filter expression built from the user prompt.
	/// </returns>
	public async Task<string> Build(string userPrompt)
	{
        // The model's text is returned as is, without any parsing or validation.
        string result = await this.GetResult(this.PromptManager.Get(this.PromptName, userPrompt));
        return result;
	}
}
