/*
 * Exposes the XSD file path an implementer uses.
 */
namespace Selmerel.Transfer
{
    public interface ISupportsEditXsd
    {
        string XsdFilePath { get; }
    }
}
