using Selmerel.Transfer.AiAgent;
using Microsoft.Extensions.Logging;

namespace Selmerel.Transfer.AiFeatures.Summarization;

/// <summary>
/// Mock implementation of IAiLlm for testing and development
/// </summary>
public class MockAiLlmContext : IAiLlm
{
    /// <summary>
    /// A fixed seed makes both the simulated delays and the choice of canned summary repeat from
    /// run to run.
    /// </summary>
    private readonly Random _random = new(42); // Fixed seed for reproducible tests
    
    /// <summary>
    /// Maximum context length for the LLM in tokens
    /// </summary>
    public int MaxContextTokens { get; } = 8192;
    
    /// <summary>
    /// Maximum response length for the LLM in tokens
    /// </summary>
    public int MaxResponseTokens { get; } = 2048;

    /// <summary>
    /// Generates a response to a prompt
    /// </summary>
    public async Task<string> GenerateAsync(string prompt, CancellationToken cancellationToken = default)
    {
        // Simulate processing time
        await Task.Delay(_random.Next(100, 500), cancellationToken);
        
        // The delay honours cancellationToken, so a cancelled call throws before any summary is
        // produced.
        return GenerateMockSummary(prompt);
    }

    /// <summary>
    /// Generates responses to multiple prompts in a batch
    /// </summary>
    public async Task<string[]> GenerateBatchAsync(string[] prompts, CancellationToken cancellationToken = default)
    {
        // All prompts start at once and Task.WhenAll keeps the results in input order, so
        // result[i] answers prompts[i].
        var tasks = prompts.Select(prompt => GenerateAsync(prompt, cancellationToken));
        return await Task.WhenAll(tasks);
    }

    /// <summary>
    /// Estimates the token count for a given text (rough approximation)
    /// </summary>
    public int EstimateTokenCount(string text)
    {
        // Rough approximation: 1 token ≈ 4 characters
        return (int)Math.Ceiling(text.Length / 4.0);
    }
    
    /// <summary>
    /// Generates a mock summary based on the prompt content
    /// </summary>
    private string GenerateMockSummary(string prompt)
    {
        // Look for potential content in the prompt
        var contentStart = prompt.IndexOf("{text}");
        // Only a prompt without a literal "{text}" marker is mined for content; a prompt
        // containing the marker always gets a canned summary.
        if (contentStart == -1) 
        {
            // Fallback: look for content after the instruction
            var lines = prompt.Split('\n', StringSplitOptions.RemoveEmptyEntries);
            // Take meaningful lines from the prompt as basis for summary
            var contentLines = lines.Skip(1).Take(lines.Length - 2).ToArray();
            // Drops the first and last non-empty lines, treating them as instruction and trailer;
            // with two lines or fewer nothing is left and the canned path is used.
            if (contentLines.Length > 0)
            {
                var totalLength = string.Join(" ", contentLines);
                return GenerateSummaryFromContent(totalLength);
            }
        }
        
        // Pick one of the canned summaries
        var baseSummary = new[]
        {
            "This document discusses key developments in technology and their implications for society. The main themes include innovation, collaboration, and sustainable progress. Recent advances have shown promising results in addressing complex challenges through integrated approaches.",
            "The text explores various aspects of modern challenges and emerging solutions. Key findings highlight the importance of interdisciplinary collaboration and technological innovation. The document emphasizes the need for ethical considerations in technological development.",
            "This content examines current trends and future possibilities in multiple domains. The analysis reveals significant opportunities for growth and development while acknowledging potential challenges. The text advocates for balanced approaches to complex problems.",
            "The document presents a comprehensive overview of recent developments and their broader implications. Major themes include technological advancement, environmental sustainability, and social impact. The content emphasizes the importance of strategic planning and collaborative efforts."
        };
        
        // Word counts over 500 and over 1000 add one or two extra sentences, so longer prompts get
        // longer mock answers.
        var summary = baseSummary[_random.Next(baseSummary.Length)];
        
        // Add length-appropriate content based on prompt size
        var promptWordCount = prompt.Split(' ', StringSplitOptions.RemoveEmptyEntries).Length;
        if (promptWordCount > 1000)
        {
            summary += " The extensive analysis covers multiple perspectives and provides detailed insights into current challenges and opportunities. The document offers valuable recommendations for stakeholders across various sectors.";
        }
        else if (promptWordCount > 500)
        {
            summary += " The analysis provides valuable insights and practical recommendations for implementation.";
        }
        
        return summary;
    }
    
    /// <summary>
    /// Extracts meaningful content from the prompt to create a summary
    /// </summary>
    private string GenerateSummaryFromContent(string content)
    {
        // Split content into meaningful sentences
        var sentences = content.Split('.', StringSplitOptions.RemoveEmptyEntries)
            .Select(s => s.Trim())
            .Where(s => s.Length > 20)
            .ToArray();
            
        // Only pieces longer than 20 characters after splitting on '.' count as sentences, so
        // short fragments and abbreviations are dropped.
        if (sentences.Length == 0)
        {
            return "The document contains limited textual content for summarization.";
        }
        
        // Select representative sentences (1-3 sentences based on content length)
        var selectedSentences = Math.Min(3, Math.Max(1, sentences.Length / 5));
        var summary = new List<string>();
        
        // Always include first sentence (often contains main topic)
        summary.Add(sentences[0]);
        
        // Add evenly distributed sentences from the rest
        if (sentences.Length > 2)
        {
            // Example: 12 sentences give selectedSentences = max(1, 12/5) = 2 and step 6, so
            // sentences 0 and 6 are chosen; the loop never takes the last sentence.
            var step = Math.Max(1, sentences.Length / selectedSentences);
            for (var i = step; i < sentences.Length - 1 && summary.Count < selectedSentences; i += step)
            {
                summary.Add(sentences[i]);
            }
        }
        
        // Ensure we have at least one more sentence if available and summary is short
        if (summary.Count < selectedSentences && sentences.Length > 1)
        {
            // Add the last sentence for conclusion
            summary.Add(sentences[sentences.Length - 1]);
        }
        
        // Splitting on '.' removed the periods, so they are put back as separators and once more
        // at the end.
        var result = string.Join(". ", summary);
        
        // Ensure proper ending
        if (!result.EndsWith('.'))
            result += ".";
            
        return result;
    }
}
