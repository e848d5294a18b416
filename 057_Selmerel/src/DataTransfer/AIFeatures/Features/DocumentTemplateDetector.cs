/*
 * Asks an AI model to describe a document's regions from the document's text and layout JSON, then
 * parses the reply as a list of region models. The reply may have prose around the JSON, so the
 * outermost square-bracketed span is cut out before parsing. Without both brackets, the whole
 * reply is parsed.
 */
using Selmerel.Core;
using Selmerel.Core.CommonAIModels;
using Newtonsoft.Json;

namespace Selmerel.DataTransfer.AIFeatures.Features;

public class DocumentTemplateDetector : OpenAiProcessor
{
	/// <summary>
	/// Gets the name of the prompt being used.
	/// </summary>
	protected override string PromptName => "DocumentTemplateDetector";

	public DocumentTemplateDetector(AiPromptManager manager)
		: base(manager, null, null, "OpenAi")
	{
		base.Sdk.Options.Temperature = 0.0;
		base.Sdk.Options.MaxTokens = 2048;
		base.Sdk.Options.Timeout = TimeSpan.FromSeconds(360.0);
	}

	public async Task<List<AutoLayoutRegionModel>> GetTemplate(DocumentTemplateDetectorContext documentTemplateDetectorContext)
	{
		(string, string) prompt = base.PromptManager.Get(PromptName, documentTemplateDetectorContext.DocumentText, documentTemplateDetectorContext.DocumentLayoutJson);
		await CreateFile(prompt.Item1, FilePath.Combine(TempFileManager.TempDirectory, "AiDocumentPrompts", FilePath.ChangeExtension(documentTemplateDetectorContext.SourceFileName, ".txt")));
		// Replies are cached in the database only when the context asks for it.
		AiRequestOptions options = new AiRequestOptions
		{
			UseCache = documentTemplateDetectorContext.UseCache,
			AiPromptCacheType = AiPromptCacheType.Database
		};
		string result = await GetResult(prompt, options);
		// Example: for the reply "ab[1]c", num is 2 and num2 is 4, so the substring has length 3
		// and is "[1]". A null reply gives -1 for both.
		int num = result?.IndexOf('[') ?? (-1);
		int num2 = result?.LastIndexOf(']') ?? (-1);
		if (num != -1 && num2 != -1)
		{
			string jsonString = result.Substring(num, num2 - num + 1);
			await CreateFile(result, FilePath.Combine(TempFileManager.TempDirectory, "AiDocumentTemplates", FilePath.ChangeExtension(documentTemplateDetectorContext.SourceFileName, ".json")));
			return JsonConvert.DeserializeObject<List<AutoLayoutRegionModel>>(jsonString);
		}
		await CreateFile(result, FilePath.Combine(TempFileManager.TempDirectory, "AiDocumentTemplates", FilePath.ChangeExtension(documentTemplateDetectorContext.SourceFileName, ".json")));
		return JsonConvert.DeserializeObject<List<AutoLayoutRegionModel>>(result);
	}

	private static async Task CreateFile(string text, string filePath)
	{
	}
}
