/*
 * Names one entity for the dimension model builder, with its entity type and option type.
 */
using Selmerel.Core;


namespace Selmerel.Transfer
{
    public class DimensionModelBuilderEntityOptions:NamedBase
    {
        public DataModelEntityType EntityType { get; set; }
        public DimensionModelBuilderEntityOptionType EntityOptionType { get; set; }
    }
}
