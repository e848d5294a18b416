/*
 * Persisted row linking a data model config to a deployment and allowed users.
 */
using Selmerel.Core;
using System.Security.Principal;

namespace Selmerel.Transfer
{
    [PersistableTable]
    public class DataModelDepConfig : PersistableTableBase
    {
        public long DeploymentId { get; set; }

        public string AllowedUsers { get; set; }
    }
}
