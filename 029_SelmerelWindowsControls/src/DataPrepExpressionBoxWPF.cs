/*
 * A WPF expression box for data preparation that layers text conversion and width binding on top
 * of ExpressionBoxWPF. Reading VariableParameterizedExpression parses Text, hands a deep copy of
 * the parsed expression to an ATL variable syntax modifier and caches the result, so text that
 * fails to parse yields the last good value. Two static helpers rewrite variable references
 * between the "Variables.Name" and "@Name" forms. Both constructors add the same bindings and
 * handlers: the editor button also returns focus to the editor, and the editor's error-info
 * changes are re-raised as this control's ErrorInfoModified.
 */
using Selmerel.BaseControls;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using Selmerel.RulesEngine.Atl;
using Selmerel.Core;
using Selmerel.Parser;
using Selmerel.Parsers.Atl;
using System;
using System.Windows.Data;
using System.Windows.Controls;
using System.Text.RegularExpressions;

namespace Selmerel.WindowsControls;

/// <summary>
/// Provides a unified and consistent experience for specifying expressions,
/// described via the <see cref="NetInterpreter"/> Selmerel Expression Language.
/// <para>
/// Intended for use in both basic and advanced expression builders.
/// </para>
/// </summary>
public class DataPrepExpressionBoxWPF : ExpressionBoxWPF
{
    /// <summary>
    /// Last successfully formatted ATL text; null until a parse has succeeded, and returned
    /// unchanged whenever a later parse throws.
    /// </summary>
    private string _LastValidRawExpressionText;
    /// <summary>
    /// Each read re-parses Text, so the cost grows with the expression length and the cache may be
    /// updated as a side effect.
    /// </summary>
    public string VariableParameterizedExpression => AutoFormatControlIfNecessary();

    public event EventHandler ErrorInfoModified;

    /// <summary>
    /// Binds the editor's width to this control's ActualWidth through WidthConverter with parameter
    /// "50", and its height one-way to ActualHeight, so the editor follows the control as it
    /// resizes.
    /// </summary>
    private void SetUpBinding()
    {
        var widthBinding = new Binding
        {
            Source = this,
            Path = new System.Windows.PropertyPath("ActualWidth"),
            Mode = BindingMode.OneWay,
            Converter = new WidthConverter(),
            ConverterParameter = "50"
        };
        ruleEditorText.SetBinding(WidthProperty, widthBinding);

        var heightBinding = new Binding
        {
            Source = this,
            Path = new System.Windows.PropertyPath("ActualHeight"),
            Mode = BindingMode.OneWay
        };
        ruleEditorText.SetBinding(HeightProperty, heightBinding);
    }

    private string GetParsedExpressionText()
    {
        // Any exception from ParseExpression counts as invalid text; the caller then gets the
        // cached value instead of an error.
        var expressionParser = new ExpressionParser(Text);
        AeExpression expression;

        try
        {
            expression = expressionParser.ParseExpression();
        }
        catch (Exception)
        {
            return _LastValidRawExpressionText;
        }

        // The modifier is given a deep copy, so the expression object parsed above is not handed
        // to it directly.
        var formattedAtlText =
            new ExpressionAtlVariableSyntaxModifier().Process(ObjectCopier.DeepCopy(expression)).Expression;

        _LastValidRawExpressionText = formattedAtlText;

        return formattedAtlText;
    }

    private string AutoFormatControlIfNecessary()
    {
        return GetParsedExpressionText();
    }

    public static string ExpressionTextToAtlText(string text)
    {
        if (string.IsNullOrEmpty(text) || string.IsNullOrWhiteSpace(text))
            return string.Empty;

        return Regex.Replace(text, @"Variables\.([A-Za-z0-9]+)", "@$1");
    }

    public static string AtlTextToExpressionText(string value)
    {
        if (string.IsNullOrEmpty(value) || string.IsNullOrWhiteSpace(value))
            return string.Empty;

        return Regex.Replace(value, @"@([A-Za-z0-9]+)", "Variables.$1");
    }

    /// <summary>
    /// The base constructor has already subscribed the button to open the builder, so a click both
    /// runs the builder and then refocuses the editor.
    /// </summary>
    public DataPrepExpressionBoxWPF()
    {
        SetUpBinding();
        buttonExpressionEditor.Click += CloseExpressionEditor;
        ruleEditorText.ErrorInfoModified += RuleEditorText_ErrorInfoModified;
    }

    private void RuleEditorText_ErrorInfoModified(object sender, EventArgs e)
    {
        ErrorInfoModified?.Invoke(this, EventArgs.Empty);
    }

    private void CloseExpressionEditor(object sender, EventArgs e)
    {
        ruleEditorText.Focus();
    }

    /// <summary>
    /// This constructor performs SetUpBinding and the ErrorInfoModified forwarding that the
    /// parameterless one sets up.
    /// </summary>
    public DataPrepExpressionBoxWPF(NetInterpreter interpreter)
        : base(interpreter)
    {
        SetUpBinding();
        buttonExpressionEditor.Click += CloseExpressionEditor;
        ruleEditorText.ErrorInfoModified += RuleEditorText_ErrorInfoModified;
    }

    /// <summary>
    /// Reports only whether Text parses; unlike GetParsedExpressionText it touches neither the
    /// cache nor the formatter.
    /// </summary>
    public bool IsExpressionSyntaxValid()
    {
        var expressionParser = new ExpressionParser(Text);

        try
        {
            expressionParser.ParseExpression();
        }
        catch (Exception)
        {
            return false;
        }

        return true;
    }
}
