/*
 * Pushes a function-map step into SQL by looking up a provider mapping for the function name and
 * parameter types. CanPushdown requires function metadata and no preceding single processors, and
 * the mapping must exist. Detached pushdown is refused. Pushdown turns each input into SQL text
 * and reroutes the input elements. It fills the mapping's format string with those texts and
 * registers the result as the output element's expression, then removes the step.
 */
using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    [PushdownProcessor("Function")]
    class PushdownProcessorFunction : PushdownSingleProcessorBase
    {
        private readonly DataflowItemDataFunctionMap Function;

        public PushdownProcessorFunction(DataflowChainItemBase chainItem, PushdownContext context, bool isDetached) : base(chainItem, context, isDetached)
        {
            Function = (DataflowItemDataFunctionMap)chainItem.Action.ItemData;
        }

        public override bool CanPushdown
        {
            get
            {
                if (Function.FunctionMeta == null)
                {
                    Messages.Add(Localizable.Messages.FunctionNameIsNotProvided.Text);
                    return false;
                }

                // Returns false without adding a message.
                if (ChainItem.PrecedingSingleProcessors.Count != 0) return false;

                var result = Function.FunctionMeta != null && Provider.GetFunctionMap(
                    Function.FunctionMeta.Name,
                    Function.FunctionMeta.Elements.Cast<IMetaElement>().Select(item => item.Type).ToArray()) != null;

                if (!result) 
                    Messages.Add(string.Format(Localizable.Messages.FunctionP0CannotBeMappedToACorrespondingSQLFunction1.Text, Function.FunctionMeta.Name));

                return result;
            }
        }

        public override bool CanPushdownDetached
        {
            get
            {
                Messages.Add(Localizable.Messages.PushdownOfDetachedFunctionsIsNotSupported_UseExpressionTransformation.Text);
                return false;
            }
        }

        protected override SqlExpression PushdownDetached(SqlExpression[] args)
        {
            throw new NotSupportedException(Localizable.Messages.PushdownOfDetachedFunctionsIsNotSupported.Text);
        }

        protected override bool Pushdown()
        {
            if(!base.Pushdown()) return false;

            // For a function named "F1" this address is "F1.Output.Value".
            var outputEltAddress = $"{Function.Name}.Output.Value";

            // The parameter SQL text is built before the loop below reroutes the input elements.
            var parameterExpressions = BuildParameterExprssions();
            var paramTypes = Function.FunctionMeta.Parameters.Select(item => item.Type).ToArray();
            for (var i = 0; i < Function.FunctionMeta.Parameters.Count; ++i)
            {
                var param = Function.FunctionMeta.Parameters[i];
                var addr = $"{Function.Name}.Input.{param.Name}";

                PdActionInfo.AddElementAndRerouteMaps(addr,
                    Function.DisplayMeta.GetReferencedAt(0).Elements[i], PdActionInfo.GetStartExpression(addr));
            }

            var map = Provider.GetFunctionMap(Function.FunctionMeta.Name, paramTypes);
            if (map == null) throw new TransferException(string.Format(Localizable.Messages.FunctionP0CannotBeMappedToACorrespondingSQLFunction1.Text, Function.FunctionName));

            // A negative ParamCount accepts any number of arguments; otherwise the count must
            // match exactly.
            if (map.ParamCount >= 0 && map.ParamCount != parameterExpressions.Length)
                throw new TransferException(string.Format(Localizable.Messages.FunctionP0ThereIsAParameterCountMismatchBetweenLorlaviaAndSQLFunctions.Text, Function.FunctionName));

            // A variable-length mapping gets all parameters joined into one delimited string as
            // its single format argument. Otherwise each parameter fills its own placeholder, so
            // "UPPER({0})" with "col" gives "UPPER(col)".
            var outbSqlFormat = map.IsVariableLength
                ? string.Format(map.FormatString, parameterExpressions.Cast<string>().ToDelimitedString())
                : string.Format(map.FormatString, parameterExpressions);

            var snippetExpression = new SqlSnippetExpression { Text = outbSqlFormat };
            // The last referenced index of the display metadata selects which outbound reference
            // supplies the output element.
            var reference = Function.DisplayMeta.Referenced.Count - 1;

            PdActionInfo.AddElementAndRerouteMaps(outputEltAddress,
                Function.OutboundMeta.GetReferencedAt(reference).Elements[0],
                snippetExpression);

            Document.RemoveAction(ChainItem.Name);

            return true;
        }

        private object[] BuildParameterExprssions()
        {
            // Without inbound metadata the parameter array is empty.
            var inboundControlFlow = Function.InboundMeta?.GetReferencedAt(0);

            var parameterExpressions = inboundControlFlow == null
                ? Array.Empty<object>()
                : new object[inboundControlFlow.Elements.Count];

            if(inboundControlFlow == null) return parameterExpressions;
            
            for (int i = 0; i < inboundControlFlow.Elements.Count; i++)
            {
                var parameterMetadata = inboundControlFlow.Elements[i];
                var sourceEltAddress = $"{Function.Name}.Input.{parameterMetadata.Name}";

                // An input with no map becomes the literal SQL text "null".
                if (Document.Maps[sourceEltAddress] == null)
                {
                    parameterExpressions[i] = "null";
                    continue;
                }

                parameterExpressions[i] = DbInfo.CreateSqlCodeGenerator(PdActionInfo.GetStartExpression(sourceEltAddress)).GenerateSql();
            }

            return parameterExpressions;
        }
    }
}
