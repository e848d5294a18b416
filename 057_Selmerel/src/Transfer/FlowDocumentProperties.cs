/*
 * Plain holder of a flow document's description, creator and parallel flag.
 */
namespace Selmerel.Transfer;

public class FlowDocumentProperties
{
    public string Description { get; set; }
    public string CreatedBy { get; set; }
    public bool IsParallel { get; set; }
}
