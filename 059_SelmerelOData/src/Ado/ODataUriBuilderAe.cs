/*
 * Rebuilds OData URI query nodes from an AE expression using a node stack. Operand handlers push a
 * SingleValueNode, and operator handlers pop their operands and push the combined node, so the
 * finished tree is the last node left. Pops return operands in reverse push order, which each
 * handler undoes.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Oql;
using Selmerel.RulesEngine;
using Microsoft.OData.UriParser;

namespace Selmerel.OData.Ado;

internal class ODataUriBuilderAe : ODataUriBuilderBase
{
    protected override void RunVisitor(AlBase expr) => expr.Accept(this);

    public override void BinaryOP(AeBinaryOp node)
    {
        SingleValueNode left = Pop();
        SingleValueNode right = Pop();

        // A boolean assignment to a constant collapses: "x = true" pushes the earlier-pushed
        // operand alone, and "x = false" pushes not x.
        if (node is
            {
                Operator: AeBinaryOpType.Assign,
                Left.DataType: DataType.Boolean,
                Right.DataType: DataType.Boolean,
                Right: AeConstant { Value: bool boolean }
            })
        {
            Push(boolean ? right : new UnaryOperatorNode(UnaryOperatorKind.Not, right));
            return;
        }

        // The first pop returned the last-pushed operand, so passing right before left restores
        // push order. The operator kind is read from Token, not from Operator.
        BinaryOperatorNode binaryOperatorNode =
            new(ODataExtensionMethods.GetODataOperatorKind(AeBinaryOp.GetBinaryOperatorType(node.Token)), right, left);

        Push(binaryOperatorNode);
    }

    public override void Between(AeBetween aqlBetween)
    {
        // Between becomes "item ge low and item le high", with both bounds inclusive.
        SingleValueNode high = Pop();
        SingleValueNode low = Pop();
        SingleValueNode item = Pop();

        BinaryOperatorNode gte = new(BinaryOperatorKind.GreaterThanOrEqual, item, low);
        BinaryOperatorNode lte = new(BinaryOperatorKind.LessThanOrEqual, item, high);

        BinaryOperatorNode andNode = new(BinaryOperatorKind.And, gte, lte);
        
        Push(andNode);
    }

    public override void InClause(AeInClause inClause)
    {
        List<SingleValueNode> values = [];
        // Values are popped by the argument count and reversed to source order, then the tested
        // value beneath them is popped. The collection type is derived from that value's type.
        for (int i = 0; i < inClause.Args.Nodes.Count; i++) values.Add(Pop());

        values.Reverse();

        SingleValueNode left = Pop();

        CollectionConstantNode collection = new(values, "(" + inClause.Args.Expression + ")", left.TypeReference.GetCollectionType().GetCollectionTypeReference());

        Push(new InNode(left, collection));
    }

    private string? GetNodeValue(object nodeValue)
    {
        // Booleans print as true or false rather than True or False.
        return nodeValue switch
        {
            null => null,
            bool => nodeValue.ToString()!.ToLower(),
            _ => nodeValue.ToString()
        };
    }

    public override void Constant(AeConstant node)
    {
        string? nodeValue = GetNodeValue(node.Value);
        // Types for which RequiresUriQuotes holds get quotes with inner quotes doubled, so O'Brien
        // becomes 'O''Brien'.
        string? quote = node.DataType.RequiresUriQuotes()
                            ? $"'{nodeValue?.Replace("'", "''")}'"
                            : nodeValue;

        if (node.DataType == DataType.Null || node.Value == null)
        {
            Push(new ConstantNode(null, "null"));
            return;
        }

        if (node.DataType == DataType.Date && node.Value is DateTime dateTime)
        {
            // Dates are converted to UTC and written to the whole second with a Z suffix, so
            // fractions of a second do not reach the literal.
            DateTimeOffset dateTimeOffset = new(dateTime.ToUniversalTime());
            Push(new ConstantNode(dateTimeOffset, dateTimeOffset.ToString("yyyy-MM-ddTHH:mm:ssZ"),
                node.DataType.GetEdmTypeKind().GetTypeReference(false)));
        }
        else if (node.DataType is DataType.DateTimeWithOffset && node.Value is DateTimeOffset dto)
        {
            // The round-trip "O" format keeps both the offset and the fractional seconds.
            Push(new ConstantNode(dto, dto.ToString("O"),
                node.DataType.GetEdmTypeKind().GetTypeReference(false)));
        }
        else
        {
            Push(new ConstantNode(node.Value?.ToString()?.Replace("'", "''"), quote,
                node.DataType.GetEdmTypeKind().GetTypeReference(false)));
        }
    }

    public override void Identifier(AeIdentifier node)
    {
        // Nothing is pushed when Path is null.
        if (node.Path != null)
        {
            Push(ODataNodeInfo.GetSingleValueNode(node.Path));
        }
    }

    public override void MemberAccess(AeMemberAccess node)
    {
        if (node.Path != null)
        {
            Push(ODataNodeInfo.GetSingleValueNode(node.Path));
        }
    }

    public override void UnaryOp(AeUnaryOp node)
    {
        Push(new UnaryOperatorNode(node.Operator.GetODataOperatorKind(), Pop()));
    }

    public override void Function(AeFunction node)
    {
        List<SingleValueNode> args = [];
        // Arguments are popped by count and reversed, as in InClause.
        for (int i = 0; i < node.Args.Nodes.Count; i++) args.Add(Pop());

        args.Reverse();

        var primitiveType = node.DataType.GetEdmTypeKind();

        Push(ODataNodeInfo.GetFunction(node, args.ToArray(), primitiveType));
    }
}
