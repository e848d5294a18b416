/*
 * Names kinds of API log by direction or authentication, with All first as value 0.
 */
namespace Selmerel.Transfer.Server
{
    public enum ApiLogType
    {
        All,
        Incoming,
        Outgoing,
        Authentication
    }
}
