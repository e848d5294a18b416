/*
 * Holds a before-and-after snapshot of one layout change. Each of item data, query text and field
 * name is paired with its earlier value.
 */
namespace Selmerel.Transfer;

public class AnalyticsLayoutPropertiesChange
{
    public AnalyticsLayoutPropertiesChange()
    {
    }

    /// <summary>
    /// Both field arguments default to null, so a change that touches only item data or query text
    /// leaves Field and FieldBefore null.
    /// </summary>
    public AnalyticsLayoutPropertiesChange(FlowItemDataBase itemData, FlowItemDataBase itemDataBefore, string query,
        string queryBefore, string fieldAfter = null, string fieldBefore = null)
    {
        ItemData = itemData;
        ItemDataBefore = itemDataBefore;
        Query = query;
        QueryBefore = queryBefore;
        Field = fieldAfter;
        FieldBefore = fieldBefore;
    }

    public FlowItemDataBase ItemData { get; set; }
    public FlowItemDataBase ItemDataBefore { get; set; }
    public string Query { get; set; }
    public string QueryBefore { get; set; }
    public string Field { get; set; }
    public string FieldBefore { get; set; }
}
