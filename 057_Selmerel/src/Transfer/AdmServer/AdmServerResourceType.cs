/*
 * Identifies a server resource kind; Connection, as member zero, is the default.
 */
namespace Selmerel.Transfer.AdmServer
{
    public enum AdmServerResourceType
    {
        Connection,
        Reader,
        Command,
        Adapter
    }
}
