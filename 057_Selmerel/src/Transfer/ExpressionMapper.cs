/*
 * Maps the result of a free expression into one destination field. The expression wrapper is
 * created lazily from ExpressionText, discarded whenever that text is assigned, and rebuilt on the
 * next access. Verify rebuilds and compiles the wrapper and then initializes it. Process runs it
 * for each record and converts the result to the field type.
 */
using System.Collections.Concurrent;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.Parser;
using Selmerel.RulesEngine;
using Newtonsoft.Json;

namespace Selmerel.Transfer;

[Serializable]
public class ExpressionMapper : FieldMapperBase
{
    public ExpressionMapper()
    {
    }

    public ExpressionMapper(ObjectPath path, string expressionText)
    {
        DestinationPath = path;
        ExpressionText = expressionText;
    }

    public ExpressionMapper(ExpressionMapper source)
        : base(source)
    {
        ExpressionText = source.ExpressionText;
    }
    private ExpressionTransformation _Expression;

    private string _ExpressionText;

    [XmlIgnore]
    internal ExpressionTransformation Expression => _Expression ??= new ExpressionTransformation(DestinationFieldPath, ExpressionText, null);

    [XmlIgnore]
    public override Type SourceType => Expression?.ReturnType;

    [XmlAttribute]
    public string ExpressionText
    {
        get => _ExpressionText;
        set
        {
            _ExpressionText = value;
            // Dropping the cached wrapper forces the next access to rebuild it from the new text.
            _Expression = null;
        }
    }

    public override bool HasDestinationPaths
    {
        get
        {
            var expression = Expression;
            // A freshly rebuilt wrapper reports false here until Verify runs on it.
            return expression != null && expression.HasDestinationPaths;
        }
    }

    internal override bool IsValidated
    {
        get
        {
            var expression = Expression;
            return expression != null && expression.IsValidated;
        }
    }

    [XmlIgnore]
    public override string Detail => ExpressionText ?? string.Empty;

    [XmlIgnore]
    public override string MapperType => Strings.Expression;

    #region Cloneable Members

    public override object Clone()
    {
        return new ExpressionMapper(this);
    }
    #endregion

    public override void Initialize(NetInterpreter interpreter)
    {
        base.Initialize(interpreter);
        Expression.Initialize(interpreter);
    }

    public override void MakePathsRelativeTo(NetInterpreter interpreter, ObjectPath[] referencePaths)
    {
        Expression.MakePathsRelativeTo(interpreter, referencePaths);
        // Writing the rewritten text back also discards the cached wrapper, so the next access
        // rebuilds it from the relative text.
        ExpressionText = Expression.ExpressionText;
    }

    public override ObjectPath[] GetSourcePaths(IMapContext context, NetInterpreter interpreter)
    {
        return Expression.GetPaths(interpreter, context.SourceMeta);
    }

    public override ObjectPath[] GetDestinationPaths(IMapContext context, NetInterpreter interpreter)
    {
        return Expression.GetPaths(interpreter, context.DestinationMeta);
    }

    #region Verifiable Members

    public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
    {
        int initialErrorCount = context.Errors.Count;

        base.Verify(context, contextIndex, contextType);

        // Expression checks are skipped once base verification has added errors, and
        // initialization is skipped once the expression itself has added errors.
        if (context.Errors.Count > initialErrorCount)
        {
            return;
        }

        // A new wrapper is built here so verification never reuses an older compiled state.
        _Expression = new ExpressionTransformation(DestinationFieldPath, ExpressionText, null);

        Expression.Verify(context, contextIndex, contextType);

        if (context.Errors.Count > initialErrorCount)
        {
            return;
        }

        var mvc = (MapperVerificationContext)context;
        Expression.Initialize(mvc.Interpreter);
    }
    #endregion

    public override void Process(IDataflowTask args, IDataObject obj = null)
    {
        try
        {
            var value = Expression.Run(args, DestinationFieldIndex);
            // A null result is stored directly, so ChangeType only sees non-null values.
            if (value == null)
            {
	            args.Destination[DestinationFieldIndex] = null;
            }
            else
            {	            
	            args.Destination[DestinationFieldIndex] = ChangeType(args.Destination, value, args.Destination);
            }
        }
        catch (Exception ex)
        {
	        // Any failure, including one from the conversion, is rethrown with the destination
	        // field path in the message.
	        var errorMessage = string.Format(Messages.FieldMapP0P1.Text, DestinationFieldPath, ex.Message);
	        throw new TransferException(errorMessage, ex);
        }
    }
}
