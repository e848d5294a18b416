/*
 * Turns a Monarch parse tree into an AeExpression tree by visiting each grammar rule and recursing
 * through Accept(this), so every node is built from its children's results. All binary-operator
 * rules share CreateBinary, which folds operands and operator tokens into nested AeBinaryOp nodes.
 * Argument lists become AeArguments, which both method invocations and in-clauses use. Primary
 * expressions wrap their start node in AeFunction or AeMemberAccess and tag its ObjectType.
 * Literals become AeConstant nodes carrying DataType, parsed Value and source Token.
 */
using Antlr4.Runtime;
using Antlr4.Runtime.Misc;
using Selmerel.Core;
using Selmerel.RulesEngine;

namespace Selmerel.Parsers.Monarch;

/// <summary>
/// Each override returns the subtree for its rule; rules not overridden fall back to the base
/// visitor's default child handling.
/// </summary>
internal class MonarchTreeBuilderVisitor : MonarchBaseVisitor<AeExpression>
{
    /// <summary>
    /// Without an argument list this still returns an empty AeArguments, so callers such as
    /// AeFunction always receive an argument node.
    /// </summary>
    public override AeExpression VisitMethod_invocation(MonarchParser.Method_invocationContext context)
    {
        if (context.args != null)
        {
            return context.args.Accept(this);
        }

        return new AeArguments();
    }
	
	public override AeExpression VisitArgument_list(MonarchParser.Argument_listContext context)
    {
	    return BuildArgument(context);
    }
	
    public override AeExpression VisitIn_clause_args(MonarchParser.In_clause_argsContext context)
    {
        return BuildArgument(context.args);
    }
	
	private AeExpression BuildArgument(MonarchParser.Argument_listContext context)
    {
	    AeArguments arguments = new AeArguments();
	    
	    // Only even-indexed children are visited and odd positions are skipped as the tokens
	    // between arguments; for children [a , b , c] the indices visited are 0, 2 and 4.
	    for (int i = 0; i < context.children.Count; i += 2)
	    {
		    var child = context.children[i];
		    // Each visited child is wrapped in its own AeArgument, keeping the source order.
		    arguments.AddArgument(new AeArgument(child.Accept(this)));
	    }
	    
	    return arguments;
    }

	public override AeExpression VisitArgument_value(MonarchParser.Argument_valueContext context)
    {
	    return context.expression1.Accept(this);
    }
	

    public override AeExpression VisitConditional_and_expression(MonarchParser.Conditional_and_expressionContext context)
    {
        return CreateBinary(context);
    }
    
    public override AeExpression VisitConditional_or_expression(MonarchParser.Conditional_or_expressionContext context)
    {
        return CreateBinary(context);
    }

    public override AeExpression VisitEquality_expression(MonarchParser.Equality_expressionContext context)
    {
        return CreateBinary(context);
    }

    public override AeExpression VisitRelational_expression(MonarchParser.Relational_expressionContext context)
    {
        return CreateBinary(context);
    }

    public override AeExpression VisitMember_access(MonarchParser.Member_accessContext context)
    {
        return new AeIdentifier(context.id.Text);
    }

    public override AeExpression VisitAdditive_expression(MonarchParser.Additive_expressionContext context)
    {
        return CreateBinary(context);
    }

    public override AeExpression VisitMultiplicative_expression(MonarchParser.Multiplicative_expressionContext context)
    {
        return CreateBinary(context);
    }

    /// <summary>
    /// Children are expected as operand, operator, operand and so on, and are folded left to right:
    /// a - b - c becomes Minus(Minus(a, b), c).
    /// </summary>
    private AeExpression CreateBinary(ParserRuleContext context)
    {
        var expression = context.children[0].Accept(this);
        
        // A rule matched by a single operand passes that operand through unwrapped, so precedence
        // levels add no extra nodes.
        if (context.children.Count == 1)
        {
            return expression;
        }

        for (int i = 1; i < context.children.Count; i += 2)
        {
            // The operator child is a terminal whose payload is cast to CommonToken to read its
            // token type; the cast assumes every odd child is a token.
            var token = (CommonToken)context.children[i].Payload;
            // Assumes an operand follows every operator, so the child count must be odd.
            var ctx =  (ParserRuleContext)context.children[i + 1];

            expression = AeBinaryOp.Create(GetBinaryOperator(token.Type), expression, ctx.Accept(this));
        }

        return expression;
    }
    
    /// <summary>
    /// Any token type not listed maps to AeBinaryOpType.None instead of throwing.
    /// </summary>
    private static AeBinaryOpType GetBinaryOperator(int type)
    {
        return type switch
        {
            MonarchParser.PLUS => AeBinaryOpType.Plus,
            MonarchParser.MINUS => AeBinaryOpType.Minus,
            MonarchParser.STAR => AeBinaryOpType.Multiply,
            MonarchParser.DIV => AeBinaryOpType.Divide,
            MonarchParser.PERCENT => AeBinaryOpType.Modulo,
            MonarchParser.OP_AND => AeBinaryOpType.And,
            MonarchParser.OP_OR => AeBinaryOpType.Or,
            MonarchParser.GT => AeBinaryOpType.GreaterThan,
            MonarchParser.OP_GE => AeBinaryOpType.GreaterThanOrEqual,
            MonarchParser.OP_LE => AeBinaryOpType.LessThanOrEqual,
            MonarchParser.OP_NE => AeBinaryOpType.NotEqual,
            MonarchParser.OP_EQ => AeBinaryOpType.Equal,
            MonarchParser.LT => AeBinaryOpType.LessThan,
            _ => AeBinaryOpType.None
        };
    }

    /// <summary>
    /// Checks run in fixed order: literal first, then identifier; when neither is set the
    /// parenthesized branch is visited.
    /// </summary>
    public override AeExpression VisitPrimary_expression_start(MonarchParser.Primary_expression_startContext context)
    {
        if (context.literal1 != null)
        {
            return context.literal1.Accept(this);
        }
		
        if(context.identifier1 != null)
        {
            return new AeIdentifier(context.identifier1.Text);
        }
		
        return context.parentheses.Accept(this);
    }

    public override AeExpression VisitParenthesized_expression(MonarchParser.Parenthesized_expressionContext context)
    {
        return context.expression1.Accept(this);
    }
	
    /// <summary>
    /// The start node is built first, then tagged and wrapped; if both a method call and a member
    /// access are present, only the method call is used.
    /// </summary>
    public override AeExpression VisitPrimary_expression(MonarchParser.Primary_expressionContext context)
    {
		var pes = context.pes.Accept(this);
		
        if (context.method != null)
        {
	        var method = context.method.Accept(this);
	        pes.ObjectType = RuleObjectType.Function;
            return new AeFunction(pes, method);
        }

        if (context.member != null)
        {
	        pes.ObjectType = RuleObjectType.Element;
	        return new AeMemberAccess(pes, context.member.Accept(this));
        }
		
        return pes;
    }

    /// <summary>
    /// When either the operator or its operand is missing, the rule is treated as a plain primary
    /// expression.
    /// </summary>
    public override AeExpression VisitUnary_expression(MonarchParser.Unary_expressionContext context)
    {
        if (context.op == null || context.operand == null)
        {
            return context.pri.Accept(this);
        }
		
        // Operators other than minus, plus and bang yield AeUnaryOpType.None.
        var op = context.op.Type switch
        {
            MonarchParser.MINUS => AeUnaryOpType.Minus,
            MonarchParser.PLUS => AeUnaryOpType.Plus,
            MonarchParser.BANG => AeUnaryOpType.Not,
            _ => AeUnaryOpType.None
        };

        return new AeUnaryOp(op, context.operand.Accept(this));
    }

    /// <summary>
    /// Integer text is parsed with long.Parse, so a value outside the long range throws
    /// OverflowException rather than becoming a constant.
    /// </summary>
    public override AeExpression VisitLiteral(MonarchParser.LiteralContext context)
    {
        if (context.integer != null)
        {
            return new AeConstant()
            {
                DataType = DataType.Integer,
                Value = long.Parse(context.integer.Text),
                Token = context.integer.Text
            };
        }

        if (context.real != null)
        {
            return new AeConstant()
            {
                DataType = DataType.Real,
                Value = double.Parse(context.real.Text),
                Token = context.real.Text
            };
        }

        if (context.string1 != null)
        {
            return ProcessStringLiteral(context);
        }

        if (context.null1 != null)
        {
            return context.null1.Accept(this);
        }
        
        // Reached only when no integer, real, string or null branch matched, so the literal is
        // assumed to be boolean.
        return context.boolean.Accept(this);
    }
    
    /// <summary>
    /// Substring(1, Length - 2) drops the first and last characters, so 'abc' gets the Token "abc"
    /// with double quotes, while Value keeps the unmodified text 'abc', quotes included.
    /// </summary>
    private static AeConstant ProcessStringLiteral(MonarchParser.LiteralContext context)
    {
	    string token = context.string1.Text;

	    if (token.StartsWith("'"))
	    {
		    var str = token.Substring(1, token.Length - 2);
		    token = $"\"{str}\"";
	    }

	    return new AeConstant
	    {
		    DataType = DataType.String,
		    Value = context.string1.Text,
		    Token = token,
	    };
    }

    public override AeExpression VisitIn_clause(MonarchParser.In_clauseContext context)
    {
        // The cast relies on the right side producing AeArguments, which VisitIn_clause_args does
        // through BuildArgument.
        var clause = new AeInClause
        {
            Left = context.left.Accept(this),
            Args = (AeArguments)context.right.Accept(this),
        };

        // Only the .notin. operator token marks the clause as negated. Any other operator leaves a plain
        // membership test.
        if (context.op.Type == MonarchParser.OP_NOTIN)
        {
            clause.IsNot = true;
        }

        return clause;
    }

    /// <summary>
    /// Value is true only when the true alternative matched; Token keeps the raw source text.
    /// </summary>
    public override AeExpression VisitBoolean_literal(MonarchParser.Boolean_literalContext context)
    {
        return new AeConstant
        {
            DataType = DataType.Boolean,
            Token = context.GetText(),
            Value = context.true1 != null,
        };
    }

    /// <summary>
    /// Value is left unset; only DataType is chosen from the null token's kind, and an unrecognised
    /// token keeps the constant's default DataType.
    /// </summary>
    public override AeExpression VisitNull_literal(MonarchParser.Null_literalContext context)
    {
        var constant = new AeConstant();
        constant.DataType = context.literal1.Type switch
        {
	        MonarchParser.NULLBOOLEAN => DataType.Boolean,
	        MonarchParser.NULLDATE => DataType.Date,
	        MonarchParser.NULLREAL => DataType.Real,
	        MonarchParser.NULLINTEGER => DataType.Integer,
	        MonarchParser.NULLSTRING => DataType.String,
	        _ => constant.DataType
        };

        return constant;
    }
}
