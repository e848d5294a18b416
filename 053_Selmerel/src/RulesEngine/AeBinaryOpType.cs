/*
 * Lists the binary operator kinds as explicit codes from 0 to 23 with no gaps, covering logical,
 * arithmetic, comparison, pattern, Is, assignment and membership operators.
 */
namespace Selmerel.RulesEngine
{
    public enum AeBinaryOpType
    {
        None = 0,
        And = 1,
        Or = 2,
        Multiply = 3,
        Divide = 4,
        Modulo = 5,
        Plus = 6,
        Minus = 7,
        Comparison = 8,
        Unknown = 9,
        Like = 10,
        NotLike = 11,
        LessThan = 12,
        LessThanOrEqual = 13,
        GreaterThan = 14,
        GreaterThanOrEqual = 15,
        NotEqual = 16,
        Equal = 17,
        Assign = 18,
        Is = 19,
        IsNot = 20,
        NotLessThanEqual = 21,
        NotGreaterThan = 22,
        In = 23,
    }
}
