/*
 * Carries a chosen layout command together with the tree node it targets.
 */
using Selmerel.BaseControls;

namespace Selmerel.WindowsControls;

public class LLMTreeLayoutModifyDTO
{
    public SelectedLayoutCommand SelectedCommand {get; set;}
    public ObjectNode SelectedNode {get; set;} 
}
