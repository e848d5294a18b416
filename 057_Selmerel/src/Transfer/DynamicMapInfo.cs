/*
 * Copies a flow document map's start and end paths into a simple source and target pair.
 */
namespace Selmerel.Transfer
{
    public class DynamicMapInfo
    {
        public DynamicMapInfo(FlowDocumentItemMap map)
        {
            Source = map.Start;
            Target = map.End;
        }
        public string Source { get; set; }
        public string Target { get; set; }
    }
}
