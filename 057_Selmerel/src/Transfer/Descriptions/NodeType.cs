/*
 * Node kinds numbered from 1, so the value 0 has no named member.
 */
namespace Selmerel.Transfer.Descriptions
{
    public enum NodeType
    {
        DataElement = 1,
        SingleObject = 2,
        RepeatingObject = 3,
        method = 4,
        path = 5
    }
}
