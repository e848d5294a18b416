/*
 * Finds where fixed-width fields start in sample lines. The lines, joined with CRLF, go to an AI
 * model that returns each field's header and value. A sample line that contains both the first and
 * the last of those texts is chosen, and each text is searched for in order to get its start
 * offset. GetCandidateLine can change ContainsHeader, which CalculateStartPositions reads, so it
 * must run first.
 */
using Selmerel.Core;

namespace Selmerel.DataTransfer.AIFeatures.Features;

public class FieldLengthDetector : OpenAiProcessor
{
	/// <summary>
	/// Record delimiter string
	/// </summary>
	public const string RecordDelimiter = "\r\n";

	private bool ContainsHeader { get; set; }

	protected override string PromptName => "FieldLengthDetector";

	public FieldLengthDetector(AiPromptManager aiPromptManager, bool containsHeader)
		: base(aiPromptManager, null, null, "OpenAi")
	{
		ContainsHeader = containsHeader;
		Sdk.Options.MaxTokens = 1024;
		Sdk.Options.Temperature = 0.0;
	}

	public async Task<IEnumerable<int>> Detect(List<string> sampleLines, CancellationToken token = default(CancellationToken))
	{
		string lines = string.Join(RecordDelimiter, sampleLines);
		FieldLengthDetectionResult result = await GetResult<FieldLengthDetectionResult>(token, lines);
		if (result == null)
		{
			return new List<int>();
		}
		return CalculateStartPositions(result, GetCandidateLine(result, sampleLines));
	}
		private string GetCandidateLine(FieldLengthDetectionResult result, List<string> lines)
	{
		List<string> list = (from x in result.Data
			select x.field).ToList();
		List<string> list2 = (from x in result.Data
			select x.header).ToList();
		// Tries header texts first, and only if headers are expected, then field values, then the
		// single words inside field values. Whichever set matches a line also sets ContainsHeader.
		string text = ContainsHeader ? FindCandidateLine(list2) : null;
		if (ContainsHeader && text != null)
		{
			ContainsHeader = true;
			return text;
		}
		string text2 = FindCandidateLine(list);
		if (text2 != null)
		{
			ContainsHeader = false;
			return text2;
		}
		string text3 = FindCandidateLine(list.SelectMany((string x) => x.Split(' ')).ToList());
		if (text3 != null)
		{
			ContainsHeader = false;
			return text3;
		}
		throw new CPException("No candidate line found.");
		string FindCandidateLine(IReadOnlyCollection<string> items)
		{
			return lines.FirstOrDefault((string line) => line.Contains(items.First()) && line.Contains(items.Last()));
		}
	}

	private IEnumerable<int> CalculateStartPositions(FieldLengthDetectionResult result, string line)
	{
		List<int> list = new List<int>();
		int num = 0;
		IEnumerable<string> enumerable = (ContainsHeader ? from x in result.Data
			select x.header : from x in result.Data
			select x.field);
		enumerable = enumerable.Where((string x) => !string.IsNullOrEmpty(x)).ToList();
		// Each search starts just after the previous match. Example: for the line "ID  NAME
		// CITY" with ID, NAME and CITY, the offsets are 0, 4 and 11.
		for (int i = 0; i < enumerable.Count(); i++)
		{
			string text = enumerable.ElementAt(i);
			int length = text.Length;
			int num2 = line.IndexOf(text, num, StringComparison.Ordinal);
			list.Add(num2);
			num = num2 + length;
		}
		// A text that is not found gives -1, which is dropped here, so fewer offsets than fields
		// can be returned.
		list.RemoveAll((int x) => x < 0);
		return list;
	}

	public class FieldLengthDetectionResult
	{
		public List<FieldDetails> Data { get; set; }

	}
	public class FieldDetails
	{
		public string header { get; set; }

		public string field { get; set; }

	}
}
