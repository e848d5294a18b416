namespace Selmerel.DataTransfer.AIFeatures;

public static class LlmResponseExtensions
{
    /// <summary>
    /// The text inside the first ```json fenced block of a reply (or the first ``` block when none
    /// is marked json); a reply with no fenced block is returned trimmed, as it came.
    /// </summary>
    public static string ExtractJsonFromLlmResponse(this string response)
    {
        if (string.IsNullOrEmpty(response))
            return response;

        var start = response.IndexOf("```json", StringComparison.Ordinal);
        var markerLength = "```json".Length;
        if (start == -1)
        {
            start = response.IndexOf("```", StringComparison.Ordinal);
            markerLength = "```".Length;
        }

        if (start == -1)
            return response.Trim();

        var contentStart = start + markerLength;
        var end = response.IndexOf("```", contentStart, StringComparison.Ordinal);
        var content = end == -1 ? response.Substring(contentStart) : response.Substring(contentStart, end - contentStart);
        return content.Trim();
    }
}
