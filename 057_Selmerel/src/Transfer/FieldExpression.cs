/*
 * Pairs a layout field with its compiled expression and an object path used in error messages.
 * Verify compiles the field's expression text and turns a LangException into a verification error;
 * Initialize and Run hand the work to the wrapped Expression.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parser;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer;

public class FieldExpression
{
    public FieldExpression(BaseField field, BaseLayout layout)
    {
        Field = field;
        Expression = new Expression(field.Expression);
        // Path is built once here from the layout and field name, so it does not follow later
        // renames.
        Path = new ObjectPath(layout, field.Name).ToString();
    }

    public BaseField Field { get; set; }

    public string Path;
    public Expression Expression { get; set; }
    /// <summary>
    /// Index at which Run's result is written back on the record.
    /// </summary>
    public int Index => Field.Index;

    public void Initialize(NetInterpreter interpreter)
    {
        Expression.Initialize(interpreter);
    }

    public object Run(IRuntimeInterpreter interpreter)
    {
        return Expression.Run(interpreter);
    }

    public void Verify(NetInterpreter interpreter, VerificationContext context)
    {
        try
        {
            // Only LangException is caught; any other exception thrown by Compile reaches the
            // caller.
            interpreter.Compile(Field.Expression);
        }
        catch (LangException ex)
        {
            context.Errors.Add(new VerificationMessage
            {
                ContextIndex = Field.Index,
                Name = Field.Name,
                Message = string.Format(Localizable.Messages.FieldP0P1.Text, Field.Name, ex.Message),
                Path = Path,
                ErrorInfo = new ErrorInfo(ex)
            });
        }
    }
}
