/*
 * Translates a parsed OData filter tree (Microsoft.OData.UriParser query nodes) into the engine's
 * AE expression tree. Parse starts the walk, and each Visit converts the node's children first and
 * then wraps them. Property and navigation accesses become nested member accesses, constants are
 * re-escaped, and comparisons with null become Is tests. Function calls go through the function
 * manager's default map. Node kinds without a counterpart are routed to Process, which throws
 * ODataProviderException naming the node kind.
 */
using System.Text;
using Microsoft.OData.Edm;
using Microsoft.OData.UriParser;
using Selmerel.Core;
using Selmerel.RulesEngine;
using static Selmerel.Localization.Localizable;

namespace Selmerel.OData.Ado;

internal partial class ODataExpressionToAql : QueryNodeVisitor<AeExpression>
{
    /// <summary>
    /// Each converter instance owns its own function manager, and only its DefaultMap is consulted,
    /// in the single-value function-call visit.
    /// </summary>
    private readonly ODataFunctionManager Functions = new();

    public AeExpression Parse(QueryNode node) => node.Accept(this);

    /// <summary>
    /// Node kinds with no internal expression are refused.
    /// </summary>
    private static AeExpression Process(QueryNode node) =>
        throw new ODataProviderException(string.Format(Messages.OperatorP0NotSupported.Text, node.Kind));

    public override AeExpression Visit(BinaryOperatorNode nodeIn)
    {
        // Both operands are converted before the node is built, so the grouping and null checks
        // below work on finished children.
        var newNode = new AeBinaryOp
        {
            Left = nodeIn.Left.Accept(this),
            Right = nodeIn.Right.Accept(this),
            Operator = nodeIn.OperatorKind.GetAeOperator(),
        };
        
        // An And child under an Or is wrapped as well, so the AE text shows the grouping
        // explicitly: "a and b or c" yields the And side in parentheses, then Or c.
        if (newNode.Operator == AeBinaryOpType.Or)
        {
            newNode.Left = newNode.Left is AeBinaryOp { Operator: AeBinaryOpType.And } ? new AeParentheses(newNode.Left) : newNode.Left;
            newNode.Right = newNode.Right is AeBinaryOp { Operator: AeBinaryOpType.And } ? new AeParentheses(newNode.Right) : newNode.Right;
        }
        else if (newNode.Operator == AeBinaryOpType.And)
        {
            // Or nodes under an And get parentheses as well, so the Or grouping is not lost.
            newNode.Left = newNode.Left is AeBinaryOp { Operator: AeBinaryOpType.Or } ? new AeParentheses(newNode.Left) : newNode.Left;
            newNode.Right = newNode.Right is AeBinaryOp { Operator: AeBinaryOpType.Or } ? new AeParentheses(newNode.Right) : newNode.Right;
        }

        // Comparisons with null become Is or IsNot, for example "x eq null" turns into an
        // is-null test.
        if (newNode.Right.DataType == DataType.Null)
        {
            // Only the right operand is tested for a null constant, so "x eq null" is rewritten
            // while operators other than Equal and NotEqual keep their kind.
            if (newNode.Operator == AeBinaryOpType.Equal)
            {
                newNode.Operator = AeBinaryOpType.Is;
            }
            else if (newNode.Operator == AeBinaryOpType.NotEqual)
            {
                newNode.Operator = AeBinaryOpType.IsNot;
            }
        }

        // Token is set last because the operator may just have changed to Is or IsNot.
        newNode.Token = AeBinaryOp.GetOperatorString(newNode.Operator);
        return newNode;
    }

    public override AeExpression Visit(CollectionFunctionCallNode nodeIn)
    {
        return null;
    }

    public override AeExpression Visit(CollectionConstantNode nodeIn)
    {
        // Each element of the constant list is converted on its own and gathered as arguments;
        // this is the right side the In visit hands to AeInClause.
        AeArguments args = new();

        foreach (ConstantNode item in nodeIn.Collection)
        {
            args.Nodes.Add(item.Accept(this));
        }
        
        return args;
    }

    public override AeExpression Visit(CollectionNavigationNode nodeIn)
    {
        return Process(nodeIn);
    }

    public override AeExpression Visit(CollectionOpenPropertyAccessNode nodeIn)
    {
        AeExpression left = nodeIn.Source.Accept(this);

        return BuildMemberAccess(left, nodeIn.Name);
    }

    private static AeExpression BuildMemberAccess(AeExpression left, string name)
    {
        // Every property, open-property and navigation step goes through here, so a path a/b/c
        // becomes member accesses nested from left to right.
        return new AeMemberAccess(left, new AeIdentifier(name));
    }

    public override AeExpression Visit(CollectionResourceCastNode nodeIn)
    {
        return Process(nodeIn);
    }

    public override AeExpression Visit(CollectionPropertyAccessNode nodeIn)
    {
        AeExpression left = nodeIn.Source.Accept(this);

        return BuildMemberAccess(left, nodeIn.Property.Name);
    }

    public override AeExpression Visit(AllNode nodeIn)
    {
        return Process(nodeIn);
    }

    public override AeExpression Visit(AnyNode nodeIn)
    {
        return Process(nodeIn);
    }

    public override AeExpression Visit(ConvertNode nodeIn)
    {
        // The cast is dropped and the source expression is returned unchanged, so the AE tree
        // carries no conversion.
        return nodeIn.Source.Accept(this);
    }

    public override AeExpression Visit(CountNode nodeIn)
    {
        return Process(nodeIn);
    }

    public override AeExpression Visit(ConstantNode nodeIn)
    {
        // A null literal gets DataType.Null whatever its declared type; the binary visit relies on
        // this to produce Is or IsNot.
        DataType dataType = nodeIn.Value == null
            ? DataType.Null
            : nodeIn.TypeReference.PrimitiveKind().GetDataType();

        // preventing the strings with single quotes being trimmed
        string parsedString = ResolveSingleQuoteEscape(nodeIn.LiteralText);
        
        // Only date-time-with-offset tokens are wrapped in quotes; the constant's value stays the
        // unquoted escaped text for every type.
        string str = dataType == DataType.DateTimeWithOffset
            ? $"'{parsedString}'"
            : parsedString;
        
        return new AeConstant(parsedString, dataType)
        {
            Token = str
        };
    }

    /// <summary>
    /// The first character is copied as is; after it, each doubled quote becomes a
    /// backslash-escaped quote and a lone quote is written back unchanged. A quote at the very end
    /// is restored after the loop. Traced, the literal 'O''Brien' gives 'O\'Brien'.
    /// </summary>
    private string ResolveSingleQuoteEscape(string str)
    {
        StringBuilder builder = new(str.Length);
        builder.Append(str[0]);

        bool QuoteFlag = false;

        for (int i = 1; i < str.Length; i++)
        {
            char c = str[i];

            // The flag means the previous character was a quote that has not been written yet.
            if (QuoteFlag)
            {
                QuoteFlag = false;
                if (c == '\'')
                {
                    builder.Append('\\');
                    builder.Append('\'');
                }
                else
                {
                    builder.Append('\'');
                    builder.Append(c);
                }

                continue;
            }

            if (c == '\'')
            {
                QuoteFlag = true;
                continue;
            }
            
            builder.Append(c);
        }

        if (QuoteFlag)
        {
            builder.Append('\'');
        }

        return builder.ToString();
    }

    public override AeExpression Visit(NamedFunctionParameterNode nodeIn)
    {
        // A named parameter is reduced to its value, wrapped as an AeArgument.
        return new AeArgument(nodeIn.Value.Accept(this));
    }

    public override AeExpression Visit(UnaryOperatorNode nodeIn)
    {
        if (nodeIn.OperatorKind == UnaryOperatorKind.Not)
        {
            // Not is rewritten as "operand != true". A binary operand is parenthesized first, so
            // "not (a eq 1)" compares the whole comparison with true.
            AeExpression operand = nodeIn.Operand.Accept(this);
            operand = operand is AeBinaryOp ? new AeParentheses(operand) : operand;

            var right = new AeBinaryOp()
            {
                Left = operand,
                Operator = AeBinaryOpType.NotEqual,
                Token = "!=",
                Right = new AeConstant(true, DataType.Boolean),
            };

            return right;
        }

        // Other unary kinds keep their shape and only map the operator through GetAeOperator.
        return new AeUnaryOp
        {
            Operand = nodeIn.Operand.Accept(this),
            Operator = nodeIn.OperatorKind.GetAeOperator(),
        };
    }

    public override AeExpression Visit(SingleValuePropertyAccessNode nodeIn)
    {
        AeExpression left = nodeIn.Source.Accept(this);

        return BuildMemberAccess(left, nodeIn.Property.Name);
    }

    public override AeExpression Visit(AggregatedCollectionPropertyNode nodeIn)
    {
        return Process(nodeIn);
    }

    public override AeExpression Visit(ParameterAliasNode nodeIn)
    {
        return Process(nodeIn);
    }

    public override AeExpression Visit(CollectionComplexNode nodeIn)
    {
        return Process(nodeIn);
    }

    public override AeExpression Visit(SingleResourceCastNode nodeIn)
    {
        return Process(nodeIn);
    }

    public override AeExpression Visit(SearchTermNode nodeIn)
    {
        return Process(nodeIn);
    }

    public override AeExpression Visit(SingleValueCastNode nodeIn)
    {
        return Process(nodeIn);
    }

    public override AeExpression Visit(SingleNavigationNode nodeIn)
    {
        // Navigation from a resolved parent becomes a member access; with a null parent only the
        // navigation property name is returned, as an identifier.
        AeExpression parent = nodeIn.Source.Accept(this);
        var subItem = nodeIn.NavigationProperty.Name;

        if (parent != null)
        {
            return BuildMemberAccess(parent, subItem);
        }

        return new AeIdentifier(subItem);
    }

    public override AeExpression Visit(InNode nodeIn)
    {
        var left = nodeIn.Left.Accept(this);
        var right = nodeIn.Right.Accept(this);

        // Left is the tested value; Right is the AeArguments list produced by the
        // collection-constant visit.
        return new AeInClause(left, right, false);
    }

    public override AeExpression Visit(CollectionResourceFunctionCallNode nodeIn)
    {
        return Process(nodeIn);
    }

    public override AeExpression Visit(SingleComplexNode nodeIn)
    {
        return Process(nodeIn);
    }

    public override AeExpression Visit(SingleResourceFunctionCallNode nodeIn)
    {
        return Process(nodeIn);
    }

    public override AeExpression Visit(ResourceRangeVariableReferenceNode nodeIn)
    {
        // The navigation source path is split on '/' into segments, and the first one is passed
        // through GetLastNode('.') before AeExpression.Build assembles them.
        string[] names = nodeIn.NavigationSource.Path.Path.Split('/');
        names[0] = names[0].GetLastNode('.');
        return AeExpression.Build(names);
    }

    public override AeExpression Visit(SingleValueOpenPropertyAccessNode nodeIn)
    {
        AeExpression left = nodeIn.Source.Accept(this);

        return BuildMemberAccess(left, nodeIn.Name);
    }

    public override AeExpression Visit(NonResourceRangeVariableReferenceNode nodeIn)
    {
        return Process(nodeIn);
    }

    public override AeExpression Visit(SingleValueFunctionCallNode nodeIn)
    {
        string functionName = nodeIn.Name;
        // Select is lazy; the ToArray below runs each parameter visit once, in parameter order.
        IEnumerable<AeExpression> parameters = nodeIn.Parameters.Select(item => item.Accept(this));

        return Functions.DefaultMap.GetAqlFunction(functionName, parameters.ToArray());
    }
}
