using Selmerel.RulesEngine;
using System;
using Selmerel.Parser;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard;

public class DataPrepCommandControlHelper
{
    /// <summary>
    /// Shared by every caller through a static property; holds the last successfully parsed expression.
    /// </summary>
    private static AeExpression? LastValidExpression { get; set; }

    /// <summary>
    /// On a parse failure this returns null.
    /// </summary>
    public static AeExpression? ParseExpression(string expressionText)
    {
        try
        {
            var expressionParser = new ExpressionParser(expressionText);
            var parsedExpression = expressionParser.ParseExpression();

            LastValidExpression = parsedExpression;

            return parsedExpression;
        }
        catch (Exception)
        {
            return null;
        }
    }

}
