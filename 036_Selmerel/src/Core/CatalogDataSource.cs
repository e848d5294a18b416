using Selmerel.Core;

namespace Selmerel.Core
{
    /// <summary>
    /// Where catalog data comes from. QueryText is used instead of TableInfo.
    /// </summary>
    public class CatalogDataSource
    {
        /// <summary>
        /// Connection to a connection
        /// </summary>
        public string Connection { get; set; }

        /// <summary>
        /// Table/Dataset info
        /// </summary>
        public TableInfo TableInfo { get; set; }

        /// <summary>
        /// File item
        /// </summary>
        public string File { get; set; }

        /// <summary>
        /// Dataset item
        /// </summary>
        public string Dataset { get; set; }

		/// <summary>
		/// Dataset item. Added temporarily to map to project items shared item names.
		/// </summary>
		public string SharedAction { get; set; }

		/// <summary>
		///  Query to execute on the connection. specified instead of TableInfo. 
		/// </summary>
		public string QueryText { get; set; }

        public CatalogSourceType SourceType { get; set; }
    }
}
