/*
 * Describes how one node of a meta object tree, named by its dotted path, is laid out: transform
 * type, item count, filter and distinct expressions, sort keys, route conditions and per-element
 * transforms. Name is the path itself, so lists key node transforms by path. Verify reports an
 * invalid path and stops there. Otherwise it builds one interpreter scoped to the node, reuses it
 * for the filter, route conditions and element formulas, and checks sort keys against the node's
 * element names. Expressions exposes every expression with a setter, so all of them can be
 * rewritten together.
 */
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Dataflow;
using System.Diagnostics;

namespace Selmerel.Transfer
{
    [DebuggerDisplay("{GetType().Name} {Path}")]
    public class MetaObjectNodeTransform : INamed
    {
        public string Path { get; set; }
        public MetaObjectTransformType TransformationType { get; set; }

        public bool IsFlattened { get; set; } = false;

        public string PreFlattenedPath { get; set; } = null;
        
        
        public string FilterExpression { get; set; }
        
        public string DistinctExpression { get; set; }

        /// <summary>
        /// For Flatten and Merge this is the number of numbered copies made; a Flatten with 0 or
        /// less is displayed as an ordinary child.
        /// </summary>
        public int ItemCount { get; set; } = 2;

        /// <summary>
        /// Mirrors the condition the transformer uses to choose flattening: Flatten with a positive
        /// ItemCount.
        /// </summary>
        public bool IsCollectionToReferenced => TransformationType == MetaObjectTransformType.Flatten && ItemCount > 0;
        
        public SortKeyList SortKeys { get; set; } = new SortKeyList();
        
        public bool IsCaseSensitive { get; set; } = false;

        internal ExpressionTransformation FilterExpressionTransformation;
        
        public MetaElementTransformList Elements = new MetaElementTransformList();

        internal string[] ExpressionCalculationSequence = Array.Empty<string>();

        public DataflowRouteConditionList RouteConditions  = new DataflowRouteConditionList();

        internal ExpressionTransformation[] RouteExpressions ;

        internal KeyComparer Comparer { get; set; }

        public IEnumerable<ExpressionWithSetter> Expressions
        {
            get
            {
               // The filter and distinct entries come first and are always present, even when
               // null, followed by one entry per route condition and one per element. Each setter
               // writes back to its owning object.
               return new []{new ExpressionWithSetter(FilterExpression, value => FilterExpression = value),
                    new ExpressionWithSetter(DistinctExpression, value => DistinctExpression = value)}
                   .Concat(RouteConditions.Select(item => new ExpressionWithSetter(item.ExpressionText, value => item.ExpressionText = value)))
                   .Concat(Elements.Select(item=>new ExpressionWithSetter(item.Expression, value => item.Expression=value)));
            }
        }

        public string GetFlattenedPath(int index)
        {
            // Route types remove the path's last node through RemoveNode and append the condition
            // description, so index must be below RouteConditions.Count. Other types append the
            // index, e.g. "Order.Lines" with index 1 gives "Order.Lines_1".
            return TransformationType is MetaObjectTransformType.Route or MetaObjectTransformType.IncomingConditional
                ? $"{Path.RemoveNode(Path.GetNodeCount('.') - 1, '.')}_{RouteConditions[index].Description}"
                : $"{Path}_{index}";
        }

        public string GetFlattenedName(int index)
        {
            // Uses only the last path node: if that node is "Lines", indexes 0 and 1 give
            // "Lines_0" and "Lines_1"; route types append the condition description instead.
            return TransformationType is MetaObjectTransformType.Route or MetaObjectTransformType.IncomingConditional
                ? $"{Path.GetLastNode('.')}_{RouteConditions[index].Description}"
                : $"{Path.GetLastNode('.')}_{index}";
        }

        public static NetInterpreter CreateInterpreter(string pathString,
            IMetaObject topMeta, IFlowContext context)
        {
            // The path is validated first because path.Meta, the resolved node, is declared into
            // the interpreter under its own name.
            var path = new ObjectPath(pathString);
            path.Validate(topMeta);
            var interpreter = new NetInterpreter(true) {Options = {AllowChildrenInPaths = true}};
            // The flow context configures the interpreter before the node meta is declared.
            context.SetContext(interpreter, true);
            interpreter.Declare(path.Meta.Name, path.Meta, true);
            return interpreter;
        }

        public string Name
        {
            get => Path;
            set => Path = value;
        }

        public void Verify(FlowDocumentVerifier verifier, IMetaObject topMeta, string actionName)
        {
            // Returns early because every later check needs an interpreter built from a path that
            // resolves.
            if (!(ObjectPath.IsValidWithDefault(Path, topMeta)))
            {
                verifier.AddError(actionName, Messages.PathP0UsedInLayoutTransformationIsInvalid.Text, Path);
                return;
            }

            var interpreter = CreateInterpreter(Path, topMeta, verifier);

            VerifyFilterExpression(verifier, actionName, interpreter);

            VerifyRouteConditions(verifier, actionName, interpreter);

            VerifySortKeys(verifier, topMeta, actionName);

            VerifyElements(verifier, actionName, interpreter);
        }

        private void VerifyElements(FlowDocumentVerifier verifier, string actionName, NetInterpreter interpreter)
        {
            foreach (var elemTransform in Elements)
            {
                // Blank formulas are skipped; each remaining one is compiled separately, giving
                // one error per failing element.
                if (!string.IsNullOrWhiteSpace(elemTransform.Expression))
                {
                    var error = interpreter.GetCompileError(elemTransform.Expression);
                    if (!string.IsNullOrWhiteSpace(error))
                    {
                        verifier.AddError(actionName, Messages.CompileErrorInFormulaExpressionForElementP0InLayoutTransformationP1_P2.Text, elemTransform.Name, Path, error);
                    }
                }
            }
        }

        private void VerifySortKeys(FlowDocumentVerifier verifier, IMetaObject topMeta, string actionName)
        {
            var path = new ObjectPath(Path);
            path.Validate(topMeta, topMeta.Name, true);

            // A sort key is valid only if its field name is an element of the node itself; each
            // unknown field produces its own error.
            var invalidKeys = SortKeys.Where(sortKey => !path.Meta.Elements.Contains(sortKey.FieldName));
            
            foreach (var sortKey in invalidKeys)
            {
                verifier.AddError(
                    actionName, 
                    Messages.SortKeyFieldP0SpecifiedInLayoutTransformationP1IsInvalid.Text,
                    sortKey.FieldName,
                    Path);
            }
        }

        private void VerifyRouteConditions(FlowDocumentVerifier verifier, string actionName, NetInterpreter interpreter)
        {
            foreach (var condition in RouteConditions)
            {
                condition.Verify(verifier, actionName, interpreter);
            }
        }

        /// <summary>
        /// A blank filter is skipped. Otherwise compile errors and a non-boolean return type are
        /// checked independently, so one broken expression can yield two errors.
        /// </summary>
        private void VerifyFilterExpression(FlowDocumentVerifier verifier, string actionName, NetInterpreter interpreter)
        {
            if (!string.IsNullOrWhiteSpace(FilterExpression))
            {
                var error = interpreter.GetCompileError(FilterExpression);
                if (!string.IsNullOrWhiteSpace(error))
                {
                    verifier.AddError(actionName, "{0}: Error in Filter Layout Transformation Expression {1}.", Path, error);
                }

                if (interpreter.GetReturnDataType(FilterExpression) != DataType.Boolean)
                {
                    verifier.AddError(actionName, "{0}: Layout Transformation Filter Expression does not evaluate to a boolean value.", Path);
                }
            }
        }

        public void RemoveInvalid(IMetaObject pathMeta)
        {
            // Walks backwards so RemoveAt does not shift unvisited entries; element transforms are
            // matched by their full Name against pathMeta's elements.
            for (int i = Elements.Count-1; i >= 0; --i)
            {
                MetaElementTransform element = Elements[i];
                if (!pathMeta.Elements.Contains(element.Name))
                {
                    Elements.RemoveAt(i);
                }
            }
        }
    }
}
