/*
 * Rewrites an expression tree so every identifier starting with "@" becomes a member access on
 * Variables, e.g. @total becomes Variables.total. Process parses the text with ExpressionParser
 * and then walks the tree through Accept. Undefined names are collected as errors in Messages
 * rather than thrown, as are unprefixed non-function identifiers in variables-only mode;
 * VariablesFound records whether any rewrite happened.
 */
using Selmerel.Core;
using Selmerel.Parser;
using Selmerel.RulesEngine;
using System;

namespace Selmerel.Parsers.Atl;

/// <summary>
/// Modifies @variableName to Variables.variableName
/// </summary>
public class ExpressionVariableSyntaxModifier : AeRewriterBase
{
    private readonly AtlCommand Command;
    private readonly IMetaObject Variables;
    private const string VariablePrefix = "@";
    private readonly bool IsVariablesOnly;
    public readonly LangMessageInfoList Messages = new LangMessageInfoList();

    public ExpressionVariableSyntaxModifier(IMetaObject variables, AtlCommand command, bool isVariablesOnly = false)
    {
        Variables = variables;
        Command = command;
        IsVariablesOnly = isVariablesOnly;
    }

    // were there any variables in the expression
    public bool VariablesFound { get; private set; }

    public AeExpression Process(string expressionText)
    {
        var aeExp = new ExpressionParser(expressionText).ParseExpression();
        return this.Process(aeExp);
    }

    protected override AeExpression RunVisitor(AeExpression expr)
    {
        return expr.Accept(this);
    }

    public override AeExpression MemberAccess(AeMemberAccess node)
    {
        // A hand-written Variables.x throws instead of being collected, because it would otherwise
        // reach the object without the definedness check in Identifier.
        if ((node.Left as AeIdentifier)?.Token == "Variables")
            throw new LangException(node.TextRange, "Invalid object 'Variables'");
        return base.MemberAccess(node);
    }

    public override AeExpression Identifier(AeIdentifier node)
    {
        if (node.Token.StartsWith(VariablePrefix))
        {
            string name = node.Token.Substring(1);
            // An undefined name is still rewritten, so the walk continues and all errors are
            // reported together.
            if (!Variables.Elements.Contains(name))
            {
                Messages.AddError(node.TextRange, $"Variable '{node.Token}' is not defined.");
            }
            VariablesFound = true;
            // The original TextRange is kept so later messages point at the @ token.
            return new AeMemberAccess(new AeIdentifier("Variables"), new AeIdentifier(name))
            { TextRange = node.TextRange };
        }

        if(!node.IsFunction && IsVariablesOnly)
        {
            var error = $"Invalid identifier '{node.Token}'. Variables must be prefixed with '@'.";
            Messages.AddError(node.TextRange, error);
        }

        return node;
    }
}
