using System.ComponentModel;

namespace Selmerel.DataTransfer;

/// <summary>
/// Claude models offered for LLM generation; each member's Description is the model id the
/// messages API expects. The first member is the one unknown stored names fall back to.
/// </summary>
public enum AnthropicModels
{
    [Description("claude-sonnet-4-5-20250929")]
    Claude_Sonnet_4_5,
    [Description("claude-haiku-4-5-20251001")]
    Claude_Haiku_4_5,
    [Description("claude-opus-4-1-20250805")]
    Claude_Opus_4_1,
    [Description("claude-opus-4-20250514")]
    Claude_Opus_4,
    [Description("claude-sonnet-4-20250514")]
    Claude_Sonnet_4,
    [Description("claude-3-7-sonnet-20250219")]
    Claude_3_7_Sonnet,
    [Description("claude-3-5-haiku-20241022")]
    Claude_3_5_Haiku
}

public static class AnthropicModelsExtensions
{
    /// <summary>
    /// The model id from the member's Description attribute.
    /// </summary>
    public static string ToModelId(this AnthropicModels model)
    {
        var field = typeof(AnthropicModels).GetField(model.ToString());
        var description = field == null ? null : (DescriptionAttribute)System.Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
        return description?.Description ?? model.ToString();
    }
}
