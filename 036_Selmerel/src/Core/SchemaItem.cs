using System;

namespace Selmerel.Core
{
    /// <summary>
    /// Summary description for SchemaItem.
    /// </summary>
    [Serializable]
    public class SchemaItem : CheckableObject, ISchemaItem, INamed
	{
		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value>The name.</value>
		public virtual string Name { get; set; } = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="SchemaItem"/> class.
        /// </summary>
		public SchemaItem()
		{
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="SchemaItem"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
		public SchemaItem(string name)
		{
			// The name is stored as given, so a null argument replaces the empty string default.
			this.Name = name;
		}
    }
}
