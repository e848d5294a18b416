using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Represents a field in the <see cref="AggregateMapperLayout"/>
    /// </summary>
    public class AggregateMapperField : RecordField, IAggregateField
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AggregateMapperField"/> class.
        /// </summary>
        public AggregateMapperField()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AggregateMapperField"/> class with another <see cref="AggregateMapperField"/>.
        /// </summary>
        public AggregateMapperField(AggregateMapperField field)
            : base(field)
        {
            // Copies the aggregate function on top of what the base copy constructor copies.
            AggregateFunction = field.AggregateFunction;
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="AggregateMapperField"/> class with an <see cref="IMetaElement"/>.
        /// </summary>
        public AggregateMapperField(IMetaElement element)
         : base(element)
        {
        }
    }
}
