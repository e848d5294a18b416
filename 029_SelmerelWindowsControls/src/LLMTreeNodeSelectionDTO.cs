/*
 * Holds a tree node selection: its control, object path, prompt index, prompt field name and a
 * hide-all flag.
 */
using Selmerel.Core;

namespace Selmerel.WindowsControls;

public class LLMTreeNodeSelectionDTO
{
    public SelectedNodeControl SelectedNodeControl { get; set; }
    public ObjectPath SelectedNodePath { get; set; }
    public int PromptIndex { get; set; }
    public bool HideAll { get; set; }
    public string PromptFieldName { get; set; }
}
