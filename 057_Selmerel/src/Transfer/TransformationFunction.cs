/*
 * Holds the transform attached to a direct mapper. The transform is one of the special metadata
 * functions, the free-expression marker, or the name of a scalar function applied to the source
 * field. Verify checks the name, and for a scalar function it builds and compiles an expression of
 * the form Function(Source.path). Initialize builds that expression again and compiles it, or
 * creates the ExpressionTransformation for the marker. Run dispatches on the same three cases and
 * turns any exception into a destination error plus a null result. The mapper supplies the source
 * path, destination path and index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;

using Selmerel.RulesEngine;


namespace Selmerel.Transfer
{
    internal class TransformationFunction
    {
        internal const string _FieldName = "FieldName";
        internal const string _FieldHeader = "FieldHeader";
        private const string _FieldHeaderInCurrentFile = "FieldHeaderInCurrentFile";
        internal const string _FieldDataType = "FieldDataType";
        internal const string _FieldLength = "FieldLength";
        internal const string _Expression = "<Expression...>";
        /// <summary>
        /// Names in this list are answered without building a scalar expression; any other name is
        /// treated as a scalar function.
        /// </summary>
        private static readonly List<string> _SpecialFunctions = new List<string> { _FieldName, _FieldHeader, _FieldHeaderInCurrentFile, _FieldDataType, _FieldLength, _Expression };
      
        public TransformationFunction() { }

        public TransformationFunction(DirectMapperBase mapper, string transformFunction, string transformExpression)
        {
            Mapper = mapper;
            TransformFunction = transformFunction;
            TransformExpressionText = transformExpression;
        }

        public string TransformFunction { get; set; }

        public string TransformExpressionText { get;private set; }
        
        private Expression Expression { get; set; }
        private ExpressionTransformation ExpressionTransformation { get; set; }

        public DirectMapperBase Mapper { get; set; }

        public Type ReturnType
        {
            get
            {
                // Metadata lookups yield text, except the field length, which is a long,
                // whatever the source field type.
                if (!string.IsNullOrWhiteSpace(TransformFunction) && IsSpecialFunction() && TransformFunction != _Expression)
                    return TransformFunction == _FieldLength ? typeof (long) : typeof (string);

                // Otherwise the type comes from the compiled Expression if there is one, then from
                // the ExpressionTransformation, and is null when neither exists.
                return Expression == null 
                    ? ExpressionTransformation?.ReturnType 
                    : Expression.ReturnType;
            }
        }

        internal object Run(IDataflowTask args)
        {
            try
            {
                // The marker must be tested before IsSpecialFunction, which also contains it and
                // would send it to GetSpecialFunctionValue, which returns null for it.
                if (TransformFunction == _Expression)
                    return ExpressionTransformation.Run(args, Mapper.DestinationFieldIndex);

                if (IsSpecialFunction())
                    return GetSpecialFunctionValue(TransformFunction, Mapper.SourcePath.MetaElement);

                // Scalar functions need Expression to have been built; if it was not, the
                // NullReferenceException is handled by the catch below.
                return Expression.Run(args.Interpreter);
            }
            catch (Exception ex)
            {
                string errorMsg = string.Format(Localization.Localizable.Messages.ErrorInTransformationFunctionP0ForMappingP1_P2.Text, ex.Message, Mapper.DestinationFieldPath, TransformFunction);
                // Failures do not propagate: the message is logged against the destination field,
                // the record's status becomes Error and the value is null.
                args.Destination.Messages.Add(new LogMessageInfo(Mapper.DestinationFieldIndex,
                    Mapper.DestinationFieldPath, errorMsg, ProcessingStep.Mapping));
                args.Destination.RecordStatus = RecordStatus.Error;
                
                return null;
            }
        }

        public bool IsSpecialFunction()
        {
            return _SpecialFunctions.Contains(TransformFunction);
        }

        internal virtual void MakePathsRelativeTo(NetInterpreter interpreter, ObjectPath[] referencePaths)
        {
            if (ExpressionTransformation != null)
                ExpressionTransformation.MakePathsRelativeTo(interpreter, referencePaths);
        }

        private object GetSpecialFunctionValue(string function, IMetaElement field)
        {
            switch (function)
            {
                case _FieldName:
                    return field.Name;

                // Both header functions return a column's Name first, then the BaseField's Header
                // or HeaderInCurrentFile, and null for anything else.
                case _FieldHeader:
                    var column = field as IColumn;
                    if (column != null)
                        return column.Name;
                    var nameField = field as BaseField;
                    return nameField != null ? nameField.Header : null;

                case _FieldHeaderInCurrentFile:
                    var header = field as IColumn;
                    if (header != null)
                        return header.Name;
                    var headerField = field as BaseField;
                    return headerField != null ? headerField.HeaderInCurrentFile : null;

                case _FieldLength:
                    var length = field as BaseField;
                    // Length comes from a BaseField, otherwise from a column's database type, and
                    // is null when the element is neither.
                    return length != null ? length.Length : ((IHasDbType)(field as IColumn))?.Length;

                case _FieldDataType:
                    return field.DataType.ToString();
            }
            // _Expression and unlisted names fall through to null.
            return null;
        }
        
        public void Verify(VerificationContext context,int contextIndex=-1,object contextType=null)
        {
            // Verification is skipped when no function or source path is set, or when the source
            // data type is unknown.
            if (
                String.IsNullOrEmpty(TransformFunction) || 
                String.IsNullOrEmpty(Mapper.SourceFieldPath) || 
                Mapper.SourcePath == null || 
                Mapper.SourcePath.DataType == DataType.Unknown)
            {
                return;
            }

            if (_SpecialFunctions.Contains(TransformFunction))
            {
                if (TransformFunction == _Expression)
                    VerifyTransformExpression(context,contextIndex,contextType);

                return;
            }
            if (Mapper.SourcePath == null || Mapper.SourcePath.Type == null)
                return;

            // For a scalar function, the stored expression text is dropped before the function
            // lookup.
            TransformExpressionText = null;

            // An empty lookup adds one mapper error against the source field path and leaves
            // Expression unbuilt.
            if (JaldaLinContext.Functions.Functions.GetScalarFunction(TransformFunction).ToArray().Length == 0)
            {
                var errorMsg = string.Format(Localization.Localizable.Messages.MappingForP0TransformFunctionP1NotFound.Text, Mapper.DestinationFieldPath, TransformFunction);

                context.Errors.Add(new VerificationMessage(errorMsg, Mapper.SourceFieldPath, contextIndex, ContextType.Mapper));
                return;
            }
            
            // This cast means a scalar function can only be verified with a
            // MapperVerificationContext, whose interpreter compiles the built expression.
            var verificationContext = (MapperVerificationContext)context;
            BuildTranformExpression(verificationContext.Interpreter);
        }

        private void VerifyTransformExpression(VerificationContext context, int contextIndex = -1,object contextType=null)
        {
			// Each Verify creates a new ExpressionTransformation from the expression text,
			// replacing any earlier one.
			ExpressionTransformation = new ExpressionTransformation(Mapper.DestinationFieldPath, TransformExpressionText, null);
	        ExpressionTransformation.Verify(context, contextIndex,contextType);
		}

        private void BuildTranformExpression(NetInterpreter interpreter)
        {
            if (String.IsNullOrEmpty(TransformFunction))
                return;

            // Special names return early unless the expression text itself equals the marker.
            if (_SpecialFunctions.Contains(TransformFunction) && TransformExpressionText != _Expression)
                return;

            var expression = BuildExpression();
            Expression = new Expression(expression, false);
            Expression.Compile(interpreter);
        }

        public string BuildExpression()
        {
            string expression;

            if (TransformExpressionText == _Expression)
            {
                expression = TransformExpressionText;
            }
            else
            {
                // Path nodes after the first are appended to the alias Source; for example, a
                // source path Doc.Order.Total with function Upper yields
                // Upper(Source.Order.Total).
                var docName = "Source";
                for (var i = 1; i < Mapper.SourcePath.Nodes.Count; i++)
                {
                    docName = $"{docName}.{Mapper.SourcePath.Nodes[i].Name}";
                }

                expression = $"{TransformFunction}({docName})";
            }

            return expression;
        }

        private void CompileExpression(NetInterpreter interpreter)
        {
            try
            {
                // Parser errors are rethrown as a TransferException that names the destination
                // field and keeps the original exception as its inner exception.
                interpreter.Compile(Expression.Text);
            }
            catch (Parser.LangException ex)
            {
                var message = string.Format(Localization.Localizable.Messages.MappingForP0P1.Text, Mapper.DestinationFieldPath, ex.Message);
                throw new TransferException(message, ex);
            }
        }


        internal ObjectPath[] GetSourcePaths(IMapContext context, NetInterpreter interpreter)
        {
            // Both path queries return an empty array unless an ExpressionTransformation exists,
            // and then ask it for paths against the source meta or the destination meta.
            return ExpressionTransformation == null 
                ? Array.Empty<ObjectPath>() 
                : ExpressionTransformation.GetPaths(interpreter, context.SourceMeta);
		}

		internal ObjectPath[] GetDestinationPaths(IMapContext context, NetInterpreter interpreter)
        {
            return ExpressionTransformation == null
                ? Array.Empty<ObjectPath>()
                : ExpressionTransformation.GetPaths(interpreter, context.DestinationMeta);
        }

        public void Initialize(NetInterpreter interpreter)
        {
        
            // The steps run in order: the scalar expression is built first, the marker then gets a
            // new ExpressionTransformation, and any built Expression is compiled last through
            // CompileExpression.
            BuildTranformExpression(interpreter);

            if (TransformFunction == _Expression)
            {
                ExpressionTransformation = new ExpressionTransformation(Mapper.DestinationFieldPath, TransformExpressionText);
            }

            if (Expression != null)
                CompileExpression(interpreter);
        }
    }
}
