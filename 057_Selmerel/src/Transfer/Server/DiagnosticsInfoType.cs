/*
 * Diagnostics origin, Unknown as explicit 0, then Server 1 and Client 2.
 */
namespace Selmerel.Transfer.Server
{
    public enum DiagnosticsInfoType
    {
        Unknown = 0,
        Server,
        Client
    }
}
