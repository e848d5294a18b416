using Selmerel.Core;
using System;

namespace Selmerel.DataContracts
{
    /// <summary>
    /// The configuration information of the source of a Object dataflow. This information defines the database/file/cloud 
    /// configuration and a connection to that database/file/cloud must have been defined. example: if source is an Oracle or c
    /// then a database connection must have been defined with the db information defined in this class.
    /// </summary>
    public class SourceInformation
    {
        /// <summary>
        /// Public fields rather than properties, so binders that only look at properties will not
        /// see these members.
        /// </summary>
        public VMConnectInfo VMInfo;
        public DatabaseInfo DbInfo;
        public RestApiConnectInfo ApiConnectInfo { get; set; }
        public string FilePath;
        public string Name;
        public SourceType SourceType;
        public TableInfo TableInfo;
        public Transfer.CloudConnection CloudConnection;
    }
}
