/*
 * Pairs a prompt index with its new name; Name starts empty, not null.
 */
namespace Selmerel.WindowsControls;

public class LLMTreePromptRenameDTO
{
    public int Index { get; set; }
    public string Name { get; set; } = string.Empty;
}
