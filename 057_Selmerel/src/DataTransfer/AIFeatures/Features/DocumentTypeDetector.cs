/*
 * Classifies a document of at most 1000 characters as one of the supplied candidate types by
 * asking an AI model. The model's reply is read as JSON with a DocumentType property. Empty or
 * whitespace-only input is rejected before any call.
 */
using Selmerel.Core;
using Newtonsoft.Json;

namespace Selmerel.DataTransfer.AIFeatures.Features;

public class DocumentTypeDetector : OpenAiProcessor
{
	private readonly string[] _candidateTypes;

	private const int _DocumentLengthLimit = 1000;

	/// <summary>
	/// Gets the name of the prompt being used.
	/// </summary>
	protected override string PromptName => "DocumentTypeDetector";

	public DocumentTypeDetector(string[] candidateTypes, AiPromptManager manager, AiSdk sdk = null)
		: base(manager, sdk, null, "OpenAi")
	{
		_candidateTypes = candidateTypes;
	}

	public async Task<string> Detect(string document)
	{
		if (IsDocumetEmpty(document))
		{
			throw new Exception("Document is Empty");
		}
		if (document.Length > 1000)
		{
			throw new Exception("Document length is limited to " + 1000 + " characters.");
		}
		try
		{
			(string, string) valueTuple = base.PromptManager.Get(this.PromptName, _candidateTypes.ToDelimitedPath(","), document);
			string text;
			DetectedDocumentType detectedDocumentType = (DetectedDocumentType)JsonConvert.DeserializeObject(text = await GetResult(valueTuple), typeof(DetectedDocumentType));
			return detectedDocumentType?.DocumentType;
		}
		catch (Exception ex)
		{
			// Every failure, including a reply that is not valid JSON, comes out as a plain
			// Exception that keeps only the original message.
			throw new Exception(ex.Message);
		}
	}

	public Task<string> Detect(string[] lines)
	{
		// Lines are joined with newlines before the length check, so the separators count: three
		// 400-character lines make 1202 characters and are rejected.
		return Detect(lines.ToDelimitedPath("\n"));
	}

	private bool IsDocumetEmpty(string document)
	{
		if (!string.IsNullOrEmpty(document))
		{
			return string.IsNullOrWhiteSpace(document);
		}
		return true;
	}
}
internal class DetectedDocumentType
{
	public string DocumentType { get; set; }

}
