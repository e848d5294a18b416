using System;
using Selmerel.Core;

namespace Selmerel.Core
{
    /// <summary>
    /// Defines a base class for database objects meta data.
    /// </summary>
    /// <remarks>
    /// This base class carries a common list of metadata for a database objects such as the database name, 
    /// display name and description.
    /// </remarks>
    [Serializable]
    public class DbObjectDescriptorBase : NamedBase
    {
        /// <summary>
        /// These descriptive fields are kept separate from the Name inherited from NamedBase.
        /// </summary>
        public string DisplayName { get; set; }
        public string Description { get; set; }
    }
}
