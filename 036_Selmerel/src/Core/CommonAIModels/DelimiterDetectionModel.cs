/*
 * Holds field, record and text-qualifier settings as public fields; has_headers stays null unless
 * set.
 */
namespace Selmerel.Core.CommonAIModels;

[Serializable]
public class DelimiterDetectionModel
{
    public string field_delimiter;
    public string record_delimiter;
    public string text_qualifier;
    public bool? has_headers;
}
