/*
 * Metadata element that adds an aggregate function choice to the base element.
 */
using Selmerel.Core;
using System.Xml.Serialization;

namespace Selmerel.Transfer
{
    public class AggregateMetaElement : MetaElement
    {
        /// <summary>
        /// The function applied to this element when aggregating, as an AggregateMapFunctionType
        /// value.
        /// </summary>
        public AggregateMapFunctionType AggregateFunction { get; set; }
    }
}
