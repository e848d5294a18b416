/*
 * A named meta type that links to its BaseType and lists its own Members, so an inheritance chain
 * is walked through BaseType.
 */
namespace Selmerel.Core;

public interface IMetaType : INamed
{
    IMetaType BaseType
    {
        get;
    }

    IMetaMemberList Members
    {
        get;
    }
}
