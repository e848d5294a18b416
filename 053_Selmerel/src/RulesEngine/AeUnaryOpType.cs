/*
 * Lists the unary operator kinds, with None as the zero default.
 */
namespace Selmerel.RulesEngine
{
    public enum AeUnaryOpType
    {
        None = 0,
        Not = 1,
        Plus = 2,
        Minus = 3,
    }
}
