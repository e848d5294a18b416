using System;

namespace Selmerel.Core
{
    /// <summary>
    /// Represents Filters for fetching the records of users who can execute a particular object in a specific deployment
    /// </summary>
    [PersistableTable(TableName = "ScheduleDepConfig")]
    public class ScheduleDepConfigFilter : PersistableFilterBase
    {
        /// <summary>
        /// Gets or sets the Name parameter
        /// </summary>
        /// <value>
        /// Name by which object is added in the database
        /// </value>
        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public string Name { get; set; }
        /// <summary>
        /// Gets or sets the ID of the deployment for which this record is intended. ID depends on type of object
        /// </summary>
        /// <value>
        /// The ID for deployed object which could be a schema or  job etc
        /// </value>
        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public Int64 DeploymentId { get; set; }
        /// <summary>
        /// Gets or sets the DepFilePath parameter
        /// </summary>
        /// <value>
        /// File path at which object is deployed when it is added
        /// </value>
        [PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public string DepFilePath { get; set; }
    }
}
