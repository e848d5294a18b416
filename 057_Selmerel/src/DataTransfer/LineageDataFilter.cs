/*
 * Switches deciding which lineage items are hidden or merged and how node labels show.
 * HideServerAndDBInfo, HidePaths and ConsolidateDataSources start true, the others false.
 */
namespace Selmerel.DataTransfer;

public class LineageDataFilter
{
    public bool HideAllTransformations { get; set; }
    
    public bool HideContextAndSingleton { get; set; }
    
    public bool HideSetTransformations { get; set; }
    
    public bool HideActionName { get; set; }
    
    public bool HideActionAlias { get; set; }
    
    public bool HideServerInfo { get; set; }
    
    public bool HideServerAndDBInfo { get; set; } = true;
    
    public bool HidePaths { get; set; } = true;

    public bool ConsolidateDataSources  { get; set; } = true;

}
