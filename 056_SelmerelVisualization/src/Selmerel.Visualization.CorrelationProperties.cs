/*
 * Holds correlation settings; it adds nothing to ModelInfoPropertiesBase, which lists it with
 * XmlInclude.
 */
namespace Selmerel.Visualization
{
    public class CorrelationProperties : ModelInfoPropertiesBase
    {
    }
}
