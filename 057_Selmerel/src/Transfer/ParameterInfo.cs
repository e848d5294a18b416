using System;

namespace Selmerel.Transfer
{
    /// <summary>
    /// One parameter string handed to <see cref="ParameterContext.Process(ParameterInfo)"/>: where it
    /// comes from (action, item, container and parameter name) and how its enclosures are treated.
    /// </summary>
    public class ParameterInfo
    {
        public string ActionName { get; set; }

        public string ParameterName { get; set; }

        /// <summary>
        /// The parameter text; its {expression} enclosures are what gets processed.
        /// </summary>
        public string ParameterStr { get; set; }

        /// <summary>
        /// The item that holds the parameter, when there is one.
        /// </summary>
        public IHasResolvableParameters ItemData { get; set; }

        /// <summary>
        /// Name of the referenced object that holds the parameter, when it is not a top-level one.
        /// </summary>
        public string Container { get; set; }

        /// <summary>
        /// A masked value is not written to the trace.
        /// </summary>
        public bool IsMasked { get; set; }

        /// <summary>
        /// When set, each enclosed expression is replaced by what this returns instead of by the
        /// context's operation.
        /// </summary>
        public Func<ExpressionContext, object> Processor { get; set; }

        /// <summary>
        /// Keeps the braces around the text that Processor returns.
        /// </summary>
        public bool KeepEnclosures { get; set; }
    }
}
