/*
 * Supplies a tree expression processor with the element expressions of every node transform in an
 * action transform set, to be evaluated over a data object tree rooted at the raw meta.
 * AddElements walks the transforms in order and registers each non-blank element expression under
 * its node's path and element name.
 */
using Selmerel.Core;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer
{
    /// <summary>
    /// MetaObjectTransformExpressions
    /// </summary>
    class MetaObjectTransformExpressions : TreeExpressionExecutionProcessor  
    {
        /// <summary>
        /// ActionTransform
        /// </summary>
        private readonly ActionMetaTransform ActionTransform;
        
        /// <summary>
        /// MetaObjectTransformExpressions
        /// </summary>
        /// <param name="actionTransform"></param>
        /// <param name="rawMeta"></param>
        /// <param name="functions"></param>
        /// <param name="flowContext"></param>
        public MetaObjectTransformExpressions(ActionMetaTransform actionTransform, IMetaObject rawMeta, IRuleFunction[] functions = null, IFlowContext flowContext = null) : base(rawMeta, functions, flowContext)
        {
            ActionTransform = actionTransform;
        }

        /// <summary>
        /// AddElements
        /// </summary>
        protected override void AddElements()
        {
            foreach (var transform in ActionTransform.Transforms)
            {
                AddElementExpressions(transform);
            }
        }

        /// <summary>
        /// AddElementExpressions
        /// </summary>
        /// <param name="mnt"></param>
        private void AddElementExpressions(MetaObjectNodeTransform mnt)
        {
            // Transforms whose path does not resolve against the top meta add no expressions, and
            // elements with blank expressions are skipped.
            var objectPath = new ObjectPath(mnt.Path);

            if (!objectPath.IsValid(TopMeta))
            {
                return;
            }

            foreach (var element in mnt.Elements.Where(item => !string.IsNullOrWhiteSpace(item.Expression))
                                                .Select(item => (Name: item.Name, Expression: item.Expression)))
            {
                AddElement(objectPath, element.Name, element.Expression);
            }
        }
    }  
}
