/*
 * Command property names, numbered implicitly from Timeout at 0.
 */
namespace Selmerel.Core
{
    public enum CommandProperty
    {
        Timeout,
        Text,
        Connection,
        Transaction,
        CommandType,
        DesignTimeVisible,
        UpdateRowSource
    }
}
