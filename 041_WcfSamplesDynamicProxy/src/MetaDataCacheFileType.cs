using System.Data.Common;

namespace WcfSamples.DynamicProxy
{
    /// <summary>
    /// The kind of a metadata cache file.
    /// </summary>
    public enum MetaDataCacheFileType
    {
        /// <summary>
        /// Service Description (.wsdl) file.
        /// </summary>
        Description,

        /// <summary>
        /// Service Schema (.xsd) file.
        /// </summary>
        Schema,

        /// <summary>
        /// A compiled proxy assembly.
        /// </summary>
        Assembly,

        /// <summary>
        /// A policy element
        /// </summary>
        Policy,

        /// <summary>
        /// Other
        /// </summary>
        Other




    }
}
