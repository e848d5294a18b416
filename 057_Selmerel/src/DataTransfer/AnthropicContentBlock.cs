namespace Selmerel.DataTransfer;

/// <summary>
/// One content block of an Anthropic message: a "text" block carries Text, a "tool_use" block
/// carries Id, Name and the tool's Input object.
/// </summary>
public class AnthropicContentBlock
{
    public string Type { get; set; }
    public string Text { get; set; }
    public string Id { get; set; }
    public string Name { get; set; }
    public object Input { get; set; }
}
