/*
 * Lets an object expose its metadata as an IMetaObject through GetMeta.
 */
namespace Selmerel.Core;

public interface IHasAdvancedDiagnostics
{
    IMetaObject GetMeta();
}
