using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataTransfer.AIFeatures;
using Selmerel.Parser;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer;

/// <summary>
/// This class is mainly used from UI (Expression Editor) and returns validation errors on every run
/// </summary>
public class PromptEditorHelper
{
    private readonly IMetaObject _topMeta;
    private string _currentPromptText;
    /// <summary>
    /// Keyed by each expression's absolute offset in the prompt text; the sort order lets edits
    /// find neighbouring expressions by key range.
    /// </summary>
    private SortedDictionary<int, ExpressionInfo> _expressionCache;

    public PromptEditorHelper(IMetaObject topMeta, string initialPromptText)
    {
        _topMeta = topMeta;
        _currentPromptText = initialPromptText;
        _expressionCache = new SortedDictionary<int, ExpressionInfo>();

        InitializeExpressionCache();
    }

    private void InitializeExpressionCache()
    {
        var expressions = PromptVerifier.GetExpressionInfos(_currentPromptText);
        foreach (var expr in expressions)
        {
            _expressionCache[expr.Position.Offset] = expr;
        }
    }

    public IEnumerable<ExpressionInfo> UpdatePrompt(string newPromptText, int editStartPosition, int editEndPosition)
    {
        var updatedExpressions = new List<ExpressionInfo>();

        // Step 1: Expand the window of invalidation
        // Expand the boundaries to include overlapping or preceding expressions
        // Assume we do not have overlapping expressions, only concern about nested
        var startKey = _expressionCache.Keys.Where(k => k <= editStartPosition).DefaultIfEmpty().Max();
        // e.g. exp1 = 1..5, exp2 = 1..5&{a}, exp3 = 1..5&{a.b.c} exp4 = 1..5&{a.b.c.d.e.f}
        var endKey = _expressionCache.Keys.Where(k => k > editEndPosition).DefaultIfEmpty(int.MaxValue).Min();  // <-- later values, including this one, are shifted

        // Step 2: Remove expressions within the window
        var keysToRemove = _expressionCache
                           .Where(kvp => kvp.Key >= startKey && kvp.Key < endKey)
                           .ToList();

        foreach (var key in keysToRemove)
        {
            _expressionCache.Remove(key.Key);
        }

        // Move expressions after the window by the change in text length
        var delta = newPromptText.Length - _currentPromptText.Length;
        var keysToShift = _expressionCache.Where(kvp => kvp.Key >= endKey).ToList();
        foreach (var kvp in keysToShift)
        {
            _expressionCache.Remove(kvp.Key);
        }
        foreach (var kvp in keysToShift)
        {
            kvp.Value.Position = new TextPosition(kvp.Value.Position.Line, kvp.Value.Position.Column, kvp.Key + delta);
            _expressionCache[kvp.Key + delta] = kvp.Value;
        }

        // Step 3: Re-evaluate expressions within the expanded window
        var windowEnd = endKey == int.MaxValue ? newPromptText.Length : Math.Min(endKey + delta, newPromptText.Length);
        var changedText = newPromptText.Substring(startKey, windowEnd - startKey);
        // Offsets parsed here are relative to startKey and are made absolute below.
        var newExpressions = PromptVerifier.GetExpressionInfos(changedText);

        foreach (var expr in newExpressions)
        {
            // Adjust the position to the absolute offset
            var absolutePosition = expr.Position.Offset + startKey;

            // Verify the expression and set updated positions
            var verifiedExpr = VerifySingleExpression(expr);
            // Line and column stay relative to the substring; only the offset is rebased to the
            // full text.
            verifiedExpr.Position = new TextPosition(
                                                     verifiedExpr.Position.Line,
                                                     verifiedExpr.Position.Column,
                                                     absolutePosition
                                                    );

            // Add to the results and cache
            updatedExpressions.Add(verifiedExpr);
            // Overwrites any entry at the same offset that survived removal.
            _expressionCache[absolutePosition] = verifiedExpr;
        }

        // Step 4: Apply the updated text
        _currentPromptText = newPromptText;

        return updatedExpressions;
    }




    private ExpressionInfo VerifySingleExpression(ExpressionInfo expr)
    {
        // A fresh compile interpreter is built for each expression checked.
        var compileInterpreter = PromptVerifier.CreateCompileInterpreter(_topMeta);
        var evaluationResult = compileInterpreter.GetCompileErroInfo(expr.ExpressionText);

        // The error fields are set only on failure, so an expression that was valid keeps no
        // error.
        if (!string.IsNullOrWhiteSpace(evaluationResult.errorMessage))
        {
            expr.ErrorMessage = evaluationResult.errorMessage;
            expr.LangMessageInfo = evaluationResult.errorInfo;
        }

        return expr;
    }

    public IEnumerable<ExpressionInfo> GetAllExpressions()
    {
        return _expressionCache.Values;
    }
}
