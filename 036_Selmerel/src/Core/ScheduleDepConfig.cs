using System;

namespace Selmerel.Core
{
    /// <summary>
    /// Represents the record of users who can execute a particular object in a specific deployment
    /// </summary>
    [PersistableTable()]
    public class ScheduleDepConfig : PersistableTableBase
    {
        /// <summary>
        /// Gets or sets the ID of the deployment for which this record is intended. ID depends on type of object
        /// </summary>
        /// <value>
        /// The ID for deployed object which could be a schema or  job etc
        /// </value>
        public Int64 DeploymentId { get; set; }
        /// <summary>
        /// Gets or sets the AllowedUsers string.
        /// This string contains a comma separated string of users
        /// </summary>
        /// <value>
        /// Separated User Ids as string which use to load users from database on the basis of given ids
        /// </value>
        public String AllowedUsers { get; set; }
    }
}
