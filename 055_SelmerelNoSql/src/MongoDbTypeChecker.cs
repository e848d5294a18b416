using Selmerel.Core;
using Selmerel.Parser;
using Selmerel.RulesEngine;
using static Selmerel.Localization.Localizable;

namespace Selmerel.NoSql;

/// <summary>
/// Type-checks a MongoDB filter expression as the rule language does, and also rejects what MongoDbVisitor
/// cannot turn into a MongoDB filter: operators other than comparisons, And and Or, and functions that the
/// MongoDB function map does not hold.
/// </summary>
public class MongoDbTypeChecker : AeTypeCheckVisitor
{
    private static readonly AeBinaryOpType[] SupportedOperators =
    [
        AeBinaryOpType.Equal, AeBinaryOpType.NotEqual, AeBinaryOpType.LessThan, AeBinaryOpType.LessThanOrEqual,
        AeBinaryOpType.GreaterThan, AeBinaryOpType.GreaterThanOrEqual, AeBinaryOpType.And, AeBinaryOpType.Or
    ];

    private readonly MongoDbFunctionMap FunctionMap = new MongoDbFunctionManager().DefaultMap;

    public MongoDbTypeChecker(NetInterpreter interpreter) : base(interpreter)
    {
    }

    public override void BinaryOP(AeBinaryOp binary)
    {
        base.BinaryOP(binary);

        if (!SupportedOperators.Contains(AeBinaryOp.GetBinaryOperatorType(binary.Token)))
        {
            throw new LangException(binary.TextRange, string.Format(Messages.OperatorP0NotSupported.Text, binary.Token));
        }
    }

    public override void Function(AeFunction function)
    {
        base.Function(function);

        var name = function.Function?.Name ?? function.Left?.Expression;
        if (!FunctionMap.CheckIfFunctionSupportedByName(name))
        {
            throw new LangException(function.TextRange, string.Format(Messages.FunctionP0IsNotSupported.Text, name));
        }
    }
}
