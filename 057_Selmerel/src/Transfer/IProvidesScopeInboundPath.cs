/*
 * Exposes the inbound path string associated with a scope.
 */
namespace Selmerel.Transfer
{
    public interface IProvidesScopeInboundPath
    {
        string ScopeInboundPath { get; }
    }
}
