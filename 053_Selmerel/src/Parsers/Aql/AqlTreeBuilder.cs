/*
 * Turns an ANTLR parse tree for Aql into a tree of Ae and Aql nodes. Each Visit method reads one
 * rule context and returns an AlBase. Statement-level visitors (query, insert) build their clause
 * nodes by calling Accept on child contexts, which dispatches back into this same visitor.
 * Expressions descend through the precedence levels (or, and, equality, relational, additive,
 * multiplicative, unary, primary), and every binary level shares CreateBinary. Parents cast what a
 * child returns to the node type they expect, so each visitor must return the type its caller
 * casts to. The class has no fields, so an instance keeps no state between visits.
 */
using System;
using System.Linq;
using Antlr4.Runtime;
using Antlr4.Runtime.Misc;
using Selmerel.Core;
using Selmerel.Parsers.Monarch;
using Selmerel.RulesEngine;

namespace Selmerel.Parsers.Aql;

public class AqlTreeBuilder : AqlBaseVisitor<AlBase>
{
    public override AlBase VisitAdditive_expression(AqlParser.Additive_expressionContext context)
    {
        return CreateBinary(context);
    }

    /// <summary>
    /// Assumes the children alternate operand, operator token, operand. For "1 - 2 - 3" the
    /// children are [1, -, 2, -, 3]. The pass at i=1 builds (1-2), and the pass at i=3 wraps that
    /// into ((1-2)-3), so chains associate to the left. A lone child is returned unchanged, so a
    /// level with no operator adds no wrapper node.
    /// </summary>
    AlBase CreateBinary(ParserRuleContext context)
    {
        var left = context.children[0].Accept(this);

        if (context.children.Count == 1)
        {
            return left;
        }

        for (var i = 1; i < context.children.Count; i += 2)
        {
            // Odd positions hold operator terminals, and their payload is the lexer token whose
            // Type picks the operator.
            var opToken = (CommonToken)context.children[i].Payload;
            var right = (ParserRuleContext)context.children[i + 1];

            // An unrecognised token type yields AeBinaryOpType.Unknown with a null Token, rather
            // than an exception.
            var op = GetBinaryOperator(opToken.Type, out var opString);

            left = new AeBinaryOp
            {
                Left = (AeExpression)left,
                Operator = op,
                Right = (AeExpression)right.Accept(this),
                Token = opString
            };
        }

        return left;
    }
    
    /// <summary>
    /// Only the first child is visited, which is the query or insert statement, and its node
    /// becomes the result.
    /// </summary>
    public override AlBase VisitProg(AqlParser.ProgContext context) =>
        context.children[0].Accept(this);

    /// <summary>
    /// Maps a lexer token type to the operator enum and to the canonical text stored as the node's
    /// Token. Equality is written as a single "=", not "==".
    /// </summary>
    static AeBinaryOpType GetBinaryOperator(int type, out string token)
    {
        token = null;

        switch (type)
        {
            case AqlParser.Plus: 
                token = "+";
                return AeBinaryOpType.Plus;
            case AqlParser.Minus: 
                token = "-";
                return AeBinaryOpType.Minus;
            case AqlParser.Mult: 
                token = "*";
                return AeBinaryOpType.Multiply;
            case AqlParser.Div: 
                token = "/";
                return AeBinaryOpType.Divide;
            case AqlParser.Mod: 
                token = "%";
                return AeBinaryOpType.Modulo;
            case AqlParser.And: 
                token = "and";
                return AeBinaryOpType.And;
            case AqlParser.Or: 
                token = "or";
                return AeBinaryOpType.Or;
            case AqlParser.Gt: 
                token = ">";
                return AeBinaryOpType.GreaterThan;
            case AqlParser.GtEq: 
                token = ">=";
                return AeBinaryOpType.GreaterThanOrEqual;
            case AqlParser.LtEq: 
                token = "<=";
                return AeBinaryOpType.LessThanOrEqual;
            case AqlParser.NEq: 
                token = "!=";
                return AeBinaryOpType.NotEqual;
            case AqlParser.Eq: 
                token = "=";
                return AeBinaryOpType.Equal;
            case AqlParser.Lt: 
                token = "<";
                return AeBinaryOpType.LessThan;
            default: 
                return AeBinaryOpType.Unknown;
        }
    }

    /// <summary>
    /// Square brackets are removed from every name part, so "[a b]" becomes the identifier "a b".
    /// </summary>
    static AlBase ProcessIdentifier(AqlParser.Identifier_expressionContext context)
    {
        AeExpression left = new AeIdentifier(context.id.GetText().RemoveChars('[', ']'));

        AeMemberAccess node = null;

        if (context.member_access() != null)
        {
            // For a.b.c, the first pass makes MemberAccess(a, b). The second pass replaces that
            // node's Right with MemberAccess(b, c), so the first identifier always stays the
            // root's Left.
            for (var i = 0; i < context.member_access().Length; i++)
            {
                var right = context.member_access()[i].id.GetText().RemoveChars('[', ']');

                // Correct the left association
                if (node == null)
                {
                    node = new AeMemberAccess(left, new AeIdentifier(right));
                }
                else
                {
                    node.Right = new AeMemberAccess(node.Right, new AeIdentifier(right));
                }
            }
        }

        // With no member access the bare identifier is returned without a MemberAccess wrapper.
        return node ?? left;
    }

    /// <summary>
    /// Checked in order: a literal first, then parentheses when there is no identifier expression,
    /// otherwise the identifier expression.
    /// </summary>
    public override AlBase VisitPrimary_expression(AqlParser.Primary_expressionContext context)
    {
        if (context.literal1 is not null)
        {
            return context.literal1.Accept(this);
        }

        if (context.idex is null)
        {
            return context.parentheses.Accept(this);
        }

        return context.idex.Accept(this);
    }

    /// <summary>
    /// A missing argument part means a plain identifier or member chain. Otherwise the context is
    /// treated as a function call.
    /// </summary>
    public override AlBase VisitIdentifier_expression(AqlParser.Identifier_expressionContext context)
    {
        // match a single identifer
        if (context.args is null)
        {
            return ProcessIdentifier(context);
        }

        // process function
        var fn = new AeFunction
        {
            Left = new AeIdentifier(context.id.GetText())
            {
                IsFunction = true
            }
        };

        // An empty call such as f() has no argument list, so the function keeps an empty Args
        // collection. Unlike plain identifiers, the function name keeps its raw text with no
        // bracket removal.
        if (context.args?.argument_list() != null)
        {
            // Each argument expression is wrapped in an AeArgument, and source order is kept.
            fn.Args.Nodes.AddRange(context.args
                .argument_list()
                .argument_value()
                .Select(item => item.Accept(this))
                .Cast<AeExpression>()
                .Select(item => new AeArgument(item)));
        }

        return fn;
    }

    /// <summary>
    /// Unwraps an argument to its inner expression node, so callers receive an AeExpression.
    /// </summary>
    public override AlBase VisitArgument_value(AqlParser.Argument_valueContext context)
    {
        return context.expression1.Accept(this);
    }

    /// <summary>
    /// IsNot is true only when the optional negation token is NOT.
    /// </summary>
    public override AlBase VisitBetween_expression(AqlParser.Between_expressionContext context)
    {
        return new AeBetween()
        {
            Left = (AeExpression)context.left.Accept(this),
            From = (AeExpression)context.from.Accept(this),
            To = (AeExpression)context.to.Accept(this),
            IsNot = context.op_not?.Type == AqlParser.NOT
        };
    }

    /// <summary>
    /// Value is true exactly when the true token matched. Token keeps the source spelling of
    /// whichever keyword appeared.
    /// </summary>
    public override AlBase VisitBoolean_literal(AqlParser.Boolean_literalContext context)
    {
        return new AeConstant
        {
            DataType = DataType.Boolean,
            Token = context.true1?.Text ?? context.false1?.Text,
            NetType = typeof(bool),
            Value = context.true1?.Text != null
        };
    }

    public override AlBase VisitConditional_and_expression(AqlParser.Conditional_and_expressionContext context)
    {
        return CreateBinary(context);
    }

    public override AlBase VisitConditional_or_expression(AqlParser.Conditional_or_expressionContext context)
    {
        return CreateBinary(context);
    }

    public override AlBase VisitEquality_expression(AqlParser.Equality_expressionContext context)
    {
        return CreateBinary(context);
    }

    /// <summary>
    /// An expression enters the precedence chain at its loosest level, the or-expression.
    /// </summary>
    public override AlBase VisitExpression(AqlParser.ExpressionContext context)
    {
        return context.conditional_or_expression().Accept(this);
    }

    /// <summary>
    /// The object name is taken as raw token text; brackets are not removed here, unlike
    /// identifiers.
    /// </summary>
    public override AlBase VisitFrom_clause(AqlParser.From_clauseContext context)
    {
        return new AqlFrom()
        {
            FromObject = new AeIdentifier(context.obj.Text)
        };
    }

    /// <summary>
    /// The group node is created without reading any part of the context, so it only records that
    /// the clause appeared.
    /// </summary>
    public override AlBase VisitGroup_clause(AqlParser.Group_clauseContext context)
    {
        return new AqlGroupBy();
    }

    public override AlBase VisitIn_clause(AqlParser.In_clauseContext context)
    {
        var item = new AeInClause
        {
            Left = (AeExpression)context.left.Accept(this),
            IsNot = context.op_not?.Type == AqlParser.NOT
        };

        // Each value in the list becomes an AeArgument, in source order, which the IN test
        // compares against the left operand.
        item.Args.Nodes.AddRange(context.right.argument_list().argument_value()
            .Select(item => item.Accept(this))
            .Cast<AeExpression>()
            .Select(item => new AeArgument(item)));
        return item;
    }

    public override AlBase VisitLike_expression(AqlParser.Like_expressionContext context)
    {
        // LIKE is represented as a binary operator whose kind and Token ("LIKE" or "NOT LIKE")
        // depend on the optional negation.
        var binAlNode = new AeBinaryOp
        {
            Left = (AeExpression)context.left.Accept(this),
            Right = (AeExpression)context.right.Accept(this),
            Operator = context.op_not?.Type == AqlParser.NOT
                ? AeBinaryOpType.NotLike
                : AeBinaryOpType.Like,
            Token = (context.op_not?.Type == AqlParser.NOT
                         ? "NOT "
                         : "") + "LIKE"
        };

        return binAlNode;
    }

    /// <summary>
    /// "x IS NULL" becomes an equality test against a constant typed DataType.Null, and IS NOT
    /// becomes NotEqual. Token keeps the "IS" or "IS NOT" spelling.
    /// </summary>
    public override AlBase VisitIs_expression(AqlParser.Is_expressionContext context)
    {
        var isIsNot = context.op_not != null;

        return new AeBinaryOp
        {
            Left = (AeExpression)context.left?.Accept(this),
            Right = new AeConstant(null, DataType.Null),
            Operator = isIsNot ? AeBinaryOpType.NotEqual : AeBinaryOpType.Equal,
            Token = "IS" + (isIsNot ? " NOT" : "")
        };
    }

    /// <summary>
    /// Integers become long constants and reals become double constants. Integer text beyond the
    /// long range makes long.Parse throw an OverflowException. Strings, typed nulls and booleans
    /// return from their own helpers.
    /// </summary>
    public override AlBase VisitLiteral(AqlParser.LiteralContext context)
    {
        AeConstant item;

        if (context.integer is not null)
        {
            item = new AeConstant
            {
                DataType = DataType.Integer,
                Value = long.Parse(context.integer.Text),
                Token = context.integer.Text,
                NetType = typeof(long)
            };
        }
        else if (context.real is not null)
        {
            item = new AeConstant
            {
                DataType = DataType.Real,
                Value = double.Parse(context.real.Text),
                Token = context.real.Text,
                NetType = typeof(double)
            };
        }
        else if (context.string1 is not null)
        {
            return ProcessStringLiteral(context);
        }
        else if (context.null1 is not null)
        {
            return context.null1.Accept(this);
        }
        else
        {
            return context.boolean.Accept(this);
        }

        return item;
    }

    /// <summary>
    /// For the input 'abc', the token is rewritten to "abc" in double quotes, and Value becomes abc
    /// by dropping the first and last character. Text already in double quotes keeps its Token and
    /// is stripped the same way. Quote characters inside the string are not unescaped.
    /// </summary>
    private static AeConstant ProcessStringLiteral(AqlParser.LiteralContext context)
    {
        var tempToken = context.string1.Text;

        // Convert tempToken from single quote to double quote
        if (tempToken.StartsWith("'"))
        {
            tempToken = "\"" + tempToken.Substring(1, tempToken.Length - 2) + "\"";
        }

        var constantItem = new AeConstant
        {
            DataType = DataType.String,
            Value = tempToken.Substring(1, tempToken.Length - 2),
            Token = tempToken,
            NetType = typeof(string)
        };

        return constantItem;
    }

    public override AlBase VisitMultiplicative_expression(AqlParser.Multiplicative_expressionContext context)
    {
        return CreateBinary(context);
    }

    /// <summary>
    /// The typed null keywords pick the matching DataType. Any other null literal falls back to
    /// DataType.Null. NetType is then derived from whichever DataType was chosen.
    /// </summary>
    public override AlBase VisitNull_literal(AqlParser.Null_literalContext context)
    {
        var item = new AeConstant
        {
            Value = null,
            Token = context.GetText()
        };

        if (context.NULLBOOLEAN() != null)
        {
            item.DataType = DataType.Boolean;
        }
        else if (context.NULLINTEGER() != null)
        {
            item.DataType = DataType.Integer;
        }
        else if (context.NULLREAL() != null)
        {
            item.DataType = DataType.Real;
        }
        else if (context.NULLDATE() != null)
        {
            item.DataType = DataType.Date;
        }
        else if (context.NULLSTRING() != null)
        {
            item.DataType = DataType.String;
        }
        else
        {
            item.DataType = DataType.Null;
        }

        item.NetType = item.DataType.GetSystemType();

        return item;
    }

    public override AlBase VisitOrder_by_item(AqlParser.Order_by_itemContext context)
    {
        // IsDescending is true only when the order keyword is DESC or DESCENDING. It is false for
        // any other keyword and for no keyword at all.
        return new AqlOrderItem
        {
            Expression = (AeExpression)context.additive_expression().Accept(this),
            IsDescending = context.order?.Type is AqlParser.DESC or AqlParser.DESCENDING
        };
    }

    /// <summary>
    /// Items keep their source order, and each visited item must be an AqlOrderItem or the cast
    /// throws.
    /// </summary>
    public override AlBase VisitOrder_clause(AqlParser.Order_clauseContext context)
    {
        var orderBy = new AqlOrderBy();
        orderBy.Items.AddRange(context.order_by_items()
            .order_by_item()
            .Select(item => item.Accept(this))
            .Cast<AqlOrderItem>());

        return orderBy;
    }

    public override AlBase VisitParenthesized_expression(AqlParser.Parenthesized_expressionContext context)
    {
        return new AeParentheses((AeExpression)context.expression1.Accept(this));
    }

    /// <summary>
    /// Top stays null when the query has no top clause.
    /// </summary>
    public override AlBase VisitSelect_clause(AqlParser.Select_clauseContext context)
    {
        var select = new AqlSelect
        {
            Top = (AqlTop)context.top?.Accept(this)
        };

        select.Items.AddRange(context.select_items()
            .select_item()
            .Select(item => item.Accept(this))
            .Cast<AqlSelectItemBase>());
        return select;
    }

    /// <summary>
    /// Convert.ToInt32 throws when the count text lies outside the int range.
    /// </summary>
    public override AlBase VisitTop_clause(AqlParser.Top_clauseContext context)
    {
        return new AqlTop
        {
            Value = Convert.ToInt32(context.count.Text)
        };
    }

    /// <summary>
    /// The item counts as a wildcard when either the prefix or the star is present. A bare * leaves
    /// Prefix null, while a prefix such as t.* keeps the visited prefix expression. For ordinary
    /// items, brackets are removed from the alias.
    /// </summary>
    public override AlBase VisitSelect_item(AqlParser.Select_itemContext context)
    {
        if (context.wildcard_prefix == null &&
            context.wildcard == null)
        {
            return new AqlSelectItem()
            {
                Expression = (AeExpression)context.additive_expression().Accept(this),
                Alias = context.alias?.Text.RemoveChars(']', '[')
            };
        }

        return new AqlSelectItemWildCard()
        {
            Prefix = (AeExpression)context.wildcard_prefix?.Accept(this)
        };
    }

    public override AlBase VisitRelational_expression(AqlParser.Relational_expressionContext context)
    {
        return CreateBinary(context);
    }

    /// <summary>
    /// Without both an operator and an operand, the node falls through to the primary expression,
    /// so no unary wrapper is made.
    /// </summary>
    public override AlBase VisitUnary_expression(AqlParser.Unary_expressionContext context)
    {
        if (context.op == null || context.operand == null)
        {
            return context.pri.Accept(this);
        }

        // An operator token outside minus, plus and bang maps to AeUnaryOpType.None.
        var unOp = context.op.Type switch
        {
            AqlParser.Minus => AeUnaryOpType.Minus,
            AqlParser.Plus => AeUnaryOpType.Plus,
            AqlParser.BANG => AeUnaryOpType.Not,
            _ => AeUnaryOpType.None
        };

        return new AeUnaryOp(unOp, (AeExpression)context.operand.Accept(this));
    }

    public override AlBase VisitWhere_clause(AqlParser.Where_clauseContext context)
    {
        return new AqlWhere
        {
            Condition = (AeExpression)context.expression().Accept(this)
        };
    }

    /// <summary>
    /// Every clause is optional. A clause absent from the source leaves its property null through
    /// the null-conditional Accept.
    /// </summary>
    public override AlBase VisitQuery(AqlParser.QueryContext context)
    {
        return new AqlQuery
        {
            Select = (AqlSelect)context.select?.Accept(this),
            From = (AqlFrom)context.from?.Accept(this),
            Where = (AqlWhere)context.where?.Accept(this),
            OrderBy = (AqlOrderBy)context.order?.Accept(this),
            GroupBy = (AqlGroupBy)context.group?.Accept(this),
            Skip = (AqlSkip)context.skipn?.Accept(this)
        };
    }

    public override AlBase VisitSkip_clause(AqlParser.Skip_clauseContext context)
    {
        return new AqlSkip()
        {
            Value = Convert.ToInt32(context.count.Text)
        };
    }

    /// <summary>
    /// The target name has its brackets removed. The file path and delimiter stay expressions, so
    /// they are evaluated later rather than read as text here.
    /// </summary>
    public override AlBase VisitInsert(AqlParser.InsertContext context)
    {
        var insert = new AqlInsert();

        if (context.insert_table is not null)
        {
            insert.ObjectName = context.insert_table.id.GetText().RemoveChars('[', ']');
        }

        if (context.file is not null)
        {
            insert.FilePath = (AeExpression)context.file.file_path.Accept(this);

            if (context.file.delimiter is not null)
            {
                insert.Delimiter = (AeExpression)context.file.delimiter.Accept(this);
            }
        }

        // The source part must be present. A values-based insert leaves Query null.
        insert.Query = (AqlQuery)context.source.insert_query?.Accept(this);

        if (context.source.insert_values is not null)
        {
            // Values are added as bare expressions in source order, without the AeArgument wrapper
            // used for function and IN arguments.
            insert.Values.AddRange(context.source.insert_values.values_list.argument_list().argument_value()
                .Select(item => item.Accept(this))
                .Cast<AeExpression>());
        }


        return insert;
    }
}
