/*
 * Holds one chart tree node: label, value, and its JavaScript access paths.
 */
namespace Selmerel.Transfer;

public class DataSetInfo
{
    public string Parent { get; set; }
    public string Category { get; set; }
    public object Data { get; set; }
    public string Current { get; set; }
}
