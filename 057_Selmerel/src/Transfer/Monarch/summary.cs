/*
 * Holds one summary for XML serialization: a filter, repeated key and measure elements, names, and
 * a total.
 */
namespace Selmerel.Transfer.Monarch;

public class summary
{
    public summary_filter filter;
    [System.Xml.Serialization.XmlElementAttribute("key")]
    public summary_key[] keys;

    [System.Xml.Serialization.XmlElementAttribute("measure")]
    public summary_measure[] measures;

    public string name;
    public string short_name;

    public summary_total total;
}
