/*
 * Wraps the expression parser for the command pages, such as the filter page, and turns expression
 * text into an expression tree.
 */
using Selmerel.RulesEngine;
using System;
using Selmerel.Parser;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard;

public class DataPrepCommandControlHelper
{
    /// <summary>
    /// On a parse failure this returns null.
    /// </summary>
    public static AeExpression? ParseExpression(string expressionText)
    {
        try
        {
            var expressionParser = new ExpressionParser(expressionText);
            return expressionParser.ParseExpression();
        }
        catch (Exception)
        {
            return null;
        }
    }

}
