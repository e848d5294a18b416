using System;

namespace Selmerel.Core
{
    /// <summary>
    /// Summary description for Schema.
    /// </summary>
    [Serializable]
    public class Schema : SchemaItem
    {
        /// <summary>
        /// Adds nothing beyond the name carried by SchemaItem.
        /// </summary>
        public Schema()
        {
        }
    }
}
