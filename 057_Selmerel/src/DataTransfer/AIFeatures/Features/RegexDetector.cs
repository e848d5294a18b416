/*
 * Asks a model to propose a regular expression for a stored document, and can test any pattern
 * against sample text.
 */
using Selmerel.DataContracts;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace Selmerel.DataTransfer.AIFeatures.Features;

public class RegexDetectedString
{
    public string Regex { get; set; }
}

public class RegexDetector : OpenAiProcessor
{
    private string Document;
    
    protected override string PromptName { get => "RegexDetector"; }

    public RegexDetector(string document, AiPromptManager manager): base(manager)
    {
        Document = document;
    }

    public async Task<string?> Build()
    {
        var prompt = PromptManager.Get(PromptName, Document);

        var result = await GetResult(prompt);

        // System.Text.Json matches property names case-sensitively by default, so the reply must
        // be JSON with a property named exactly Regex.
        var matchedRegex = JsonSerializer.Deserialize<RegexDetectedString>(result);
        return matchedRegex.Regex;
    }

    public bool TestString(string pattern,string testData)
    {
        var regex = new Regex(pattern);
        return regex.IsMatch(testData);
    }
}
