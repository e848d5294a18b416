/*
 * List of source parameters that visits each one in list order.
 */
namespace Selmerel.Parsers.Atl;

public class AtlSourceActionParameters : List<AtlSourceActionParameter>
{
    public void Accept(AtlVisitor visitor)
    {
        ForEach(item => item.Accept(visitor));
    }
}
