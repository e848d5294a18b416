/*
 * Models one variable declaration command in a script. OnVerify checks the name, then either
 * checks the value expression against the declared type or infers a type from the expression, and
 * finally computes the value and test-converts it. BuildInfo adds the variable to the variable
 * list carried on from the previous command. OnGenerateCode and ToString render the declaration as
 * script text and as a readable sentence. OnVerify can assign DataType, so BuildInfo and code
 * generation calls made after it see the inferred type.
 */
using System.Linq;
using System.Text;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;

namespace Selmerel.RulesEngine.Atl;

public class AtlVariable(AeIdentifier identifier) : AtlCommand
{
    /// <summary>
    /// Only this constructor sets Direction; the primary constructor leaves it at the Input
    /// default.
    /// </summary>
    public AtlVariable(AeIdentifier name, AtlVariableDirection direction) : this(name) => Direction = direction;

    public override bool ChangesParameters => true;

    public override bool UsesAnExistingDataset => false;

    public AeIdentifier Name { get; } = identifier;

    public AtlVariableDirection Direction { get; } = AtlVariableDirection.Input;

    public AtlDataType DataType { get; set; }

    public AtlExpression ValueExpression { get; set; }

    /// <summary>
    /// Set by OnVerify to the declared type, or to Unknown when no type was declared, which
    /// switches verification to type inference.
    /// </summary>
    private DataType VariableType {get; set; }

    public object VariableValue { get; set; }

    public override void Accept(AtlVisitor visitor)
    {
        DataType?.Accept(visitor);
        visitor.SetVariable(this);
    }

    public override AtlCommandInfo BuildInfo(AtlScript script, AtlCommandInfo previousCommand)
    {
        AtlMetaElement variable;
        // Without a DataType the variable is registered as String and gets no default value.
        if (DataType != null)
        {
            variable = new AtlMetaElement(this.Name.Token, DataType.Type)
            {
                DefaultValue = VariableValue?.ToString()
            };
        }
        else
        {
            variable = new AtlMetaElement(this.Name.Token, Selmerel.Core.DataType.String);
        }
        // The new variable list is the earlier variables followed by this one; no duplicate
        // filtering happens here, because duplicates are reported during verification.
        var variables = new AtlMetaObject(previousCommand.Variables.Elements.Cast<AtlMetaElement>().Concat(new[] { variable }));
        return new AtlCommandInfo(this, previousCommand.Dataset, previousCommand.NamedDatasets, variables);
    }

    protected override void OnGenerateCode(StringBuilder builder)
    {
        builder.Append("DECLARE");
        // The keyword in front of VARIABLE is the upper-cased description of Direction.
        builder.Append($"\n\t{EnumProcessor.GetDescription(Direction).ToUpper()} VARIABLE [{Name.Token}]");
        if (DataType != null)
        {
            builder.Append($"\n\tTYPE {DataType.GetDataTypeName()}");
        }

        // The VALUE clause is emitted only when the raw expression text has non-whitespace
        // content.
        if (!string.IsNullOrEmpty(ValueExpression?.RawExpressionText) && !string.IsNullOrWhiteSpace(ValueExpression?.RawExpressionText))
        {
            builder.Append($"\n\tVALUE {ValueExpression?.RawExpressionText}");
        }
        builder.Append(";\n");

    }

    protected override void OnGenerateHeaderCode(StringBuilder builder)
    {
        builder.Append("Declare input variable");
    }

    public override string ToString()
    {
        var sb = new StringBuilder();
        var value = DataType != null ? DataType.GetDataTypeName().ToLower() : string.Empty;
        // The article is "an" only when the lower-cased type name is exactly "integer", and "a"
        // otherwise, including when there is no DataType and the type name is empty.
        var article = (value == "integer" ? "an" : "a").SurroundWith(" ");

        sb.Append($"{"CREATE".ToTitleCase()}{article}{value} variable " +
                  $"[{Name.Token}] ");
        if (!string.IsNullOrEmpty(ValueExpression?.RawExpressionText) && !string.IsNullOrWhiteSpace(ValueExpression?.RawExpressionText))
        {
            sb.Append($"{"AND".ToLower()} {"ASSIGN".ToLower()} {"Value".ToLower()} " +
                      $"{ValueExpression?.RawExpressionText.SurroundWith("\"")}");
        }
        sb.Append(".");
        return sb.ToString();
    }

    protected override void OnVerify(AtlScript script, AtlCommandInfo previousCommand)
    {
        // Only errors added after this count can trigger the early stop below, so errors from
        // earlier commands do not suppress value computation.
        var messagesCountBeforeVerification = script.Messages.ErrorCount;

        // Verify that the variable name is not a duplicate.
        script.VerifyVariable(Name, previousCommand);
        VariableType = DataType != null ? DataType.Type : Selmerel.Core.DataType.Unknown;
        if (ValueExpression is null)
            return;

        //Verify the expression
        var computedValueType = script.VerifyVariableExpressionAndReturnDataType(ValueExpression.Expression, previousCommand);

        // With a declared type, the expression type is only checked for compatibility. Without
        // one, the expression type becomes DataType, and an Unknown expression type falls back to
        // String.
        if (VariableType != Selmerel.Core.DataType.Unknown)
            VerifyTypeConversion(script, computedValueType, VariableType, ValueExpression.Expression.TextRange);
        else
            DataType = computedValueType == Selmerel.Core.DataType.Unknown
                ? new AtlDataType(Selmerel.Core.DataType.String)
                : new AtlDataType(computedValueType);

        // Stop when there are expression errors because the expression may be evaluated at this point.
        if (script.Messages.ErrorCount > messagesCountBeforeVerification)
            return;

        // The value is computed first so that VerifyValueConversion has a ComputedValue to
        // convert.
        ComputeAndValidateValue(script, previousCommand);
        VerifyValueConversion(script);
    }

    private void ComputeAndValidateValue(AtlScript script, AtlCommandInfo previousCommand)
    {
        // At this moment, no values are set for any variables.
        // Still, we want to attempt to compute the ValueExpression value.
        if(ValueExpression is null)
            return;

        ValueExpression.ComputeParameterValue(previousCommand.CreateVariableInterpreter(null));

        if(ValueExpression.ComputedValue is null)
            return; // Computed value does not exist.

        // The runtime .NET type of the computed value is mapped to a DataType, which is then
        // checked against DataType.
        var type = ValueExpression.ComputedValue.GetType().GetDataTypeForNetType();
        if (DataType == null)
            DataType = new AtlDataType(type);
        else if(!ValueConverter.IsConversionAllowed(type, DataType.Type))
            script.AddError(ValueExpression.Expression.TextRange,
                string.Format(Localizable.Messages.ExpressionMustEvaluateToAP0OrCompatibleDataType.Text, EnumProcessor.GetDescription(DataType.Type))); 
    }

    private void VerifyTypeConversion(AtlScript script, DataType sourceType, DataType destinationType, EditorTextRange textRange)
    {
        // An undetermined source type produces no error here.
        if (sourceType == Selmerel.Core.DataType.Unknown)
            return;

        if (!ValueConverter.IsConversionAllowed(sourceType, destinationType))
            script.AddError(textRange,
                string.Format(Localizable.Messages.ExpressionMustEvaluateToAP0OrCompatibleDataType
                    .Text, EnumProcessor.GetDescription(destinationType)));
    }

    private void VerifyValueConversion(AtlScript script)
    {
        if (ValueExpression?.ComputedValue == null || DataType == null)
            return;

        try
        {
            // The converted result is discarded. Only a CPException matters, and it becomes a
            // script error. Other exception types are not caught.
            ValueConverter.ChangeType(ValueExpression.ComputedValue.ToString(), DataType.Type);
        }
        catch (CPException)
        {
            script.AddError(ValueExpression.Expression.TextRange,
                string.Format(Localizable.Messages.CannotConvertP0ToDataTypeP1.Text, ValueExpression.ComputedValue, DataType.Type));
        }
    }
}
