/*
 * Describes a REST API deployment as a persistable table row holding user and cluster archive and
 * config file paths, monitoring switches and a list of deployments. The monitoring settings and
 * the deployment list carry the Xml column flag, while the string paths are declared without a
 * column attribute.
 */
using System.Collections.Generic;

namespace Selmerel.Core
{
    [PersistableTable]
    public class RestApiDeployment : PersistableTableBase
    {
        /// <summary>
        /// The paths start as empty strings, not null.
        /// </summary>
        public string UserArchiveFilePath { get; set; } = string.Empty;
        public string UserConfigFilePath { get; set; } = string.Empty;

        public string ClusterArchiveFilePath { get; set; } = string.Empty;
        public string ClusterConfigFilePath { get; set; } = string.Empty;
        

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.Xml)]
        public ApiMonitoringSettings ApiMonitoringInfo { get; set; } = new ApiMonitoringSettings();

        [PersistableColumn(ColumnFlags = PersistableColumnFlags.Xml)]
        public List<ApiDeploymentInfo> Deployments { get; set; } = new List<ApiDeploymentInfo>();
    }
    public class ApiMonitoringSettings
    {
        /// <summary>
        /// Each monitoring switch is false until it is set.
        /// </summary>
        public bool ResponseTime { get; set; }
        public bool RequestRate { get; set; }
        public bool TimeoutRate { get; set; }
        public bool ServerErrorRate { get; set; }
        public bool NotFoundRate { get; set; }
        public bool RequestDateTime { get; set; }
        public bool RequestLocation { get; set; }
        public bool RequestApplication { get; set; }
    }

    [PersistableTable]
    public class ApiDeploymentInfo:PersistableTableBase
    {
        /// <summary>
        /// FlowName and Description have no initializer, so they start null.
        /// </summary>
        public string FlowName { get; set; }

        public string Description { get; set; }
    }
}
