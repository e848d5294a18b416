using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// State model for AI integration - represents the serializable state of Action
    /// </summary>
    public class PassthroughActionState
    {
        /// <summary>
        /// List of inbound transforms (applied before main transformations)
        /// </summary>
        public List<MetaTransformState> InboundTransforms { get; set; } = new List<MetaTransformState>();
    }

    /// <summary>
    /// State model for AI integration - represents the serializable state of a MetaObjectNodeTransform
    /// </summary>
    public class MetaTransformState
    {
        /// <summary>
        /// The target path for the transform
        /// </summary>
        public string Path { get; set; } = string.Empty;

        /// <summary>
        /// The transformation type to apply
        /// </summary>
        public MetaObjectTransformType TransformationType { get; set; }

        /// <summary>
        /// Item count for Route transformations
        /// </summary>
        public int ItemCount { get; set; } = 2;

        /// <summary>
        /// Whether this node is flattened
        /// </summary>
        public bool IsFlattened { get; set; }

        /// <summary>
        /// Source path for flatten operations
        /// </summary>
        public string PreFlattenedPath { get; set; } = string.Empty;

        /// <summary>
        /// Filter expression for the transform
        /// </summary>
        public string FilterExpression { get; set; } = string.Empty;

        /// <summary>
        /// Distinct expression for the transform
        /// </summary>
        public string DistinctExpression { get; set; } = string.Empty;

        /// <summary>
        /// Whether the transform is case sensitive
        /// </summary>
        public bool IsCaseSensitive { get; set; }

        /// <summary>
        /// List of expression transforms to apply
        /// </summary>
        public List<MetaElementTransformState> Elements { get; set; } = new List<MetaElementTransformState>();

        /// <summary>
        /// Route conditions for Route and RouteMultiple transformations
        /// </summary>
        public List<RouteConditionState> RouteConditions { get; set; } = new List<RouteConditionState>();

        /// <summary>
        /// Sort keys for the transform
        /// </summary>
        public List<SortKeyState> SortKeys { get; set; } = new List<SortKeyState>();
    }

    /// <summary>
    /// State model for AI integration - represents the serializable state of a MetaElementTransform
    /// </summary>
    public class MetaElementTransformState
    {
        /// <summary>
        /// The name of the target field
        /// </summary>
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// The type of transformation to apply
        /// </summary>
        public MetaElementTransformType TransformType { get; set; }

        /// <summary>
        /// The expression to evaluate (plain text form)
        /// </summary>
        public string Expression { get; set; } = string.Empty;

        /// <summary>
        /// Whether this transformation allows inbound mapping to override it
        /// </summary>
        public bool AllowInboundMapping { get; set; } = true;
    }

    /// <summary>
    /// State model for AI integration - represents the serializable state of a RouteCondition
    /// </summary>
    public class RouteConditionState
    {
        /// <summary>
        /// Description of the route condition
        /// </summary>
        public string Description { get; set; } = string.Empty;

        /// <summary>
        /// Expression text for the route condition
        /// </summary>
        public string ExpressionText { get; set; } = string.Empty;
    }
}
