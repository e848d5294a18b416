/*
 * Exposes an IMetaObject for advanced diagnostics, in the same way that IHasAdvancedDiagnostics
 * does through GetMeta.
 */
namespace Selmerel.Core;

public interface ISupportsAdvancedDiagnostics
{
    IMetaObject GetAdvancedDiagnosticsMeta();
}
