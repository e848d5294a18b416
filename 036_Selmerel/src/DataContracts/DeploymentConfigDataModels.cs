/*
 * Deployment configuration listing data models, each keyed by its flow file path. Paths are added
 * along with a path relative to the current project, and they are removed by exact match.
 * CreateDisplayObject exposes the list.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Newtonsoft.Json;
using System.Xml.Serialization;

namespace Selmerel.DataContracts
{
    public class DeploymentConfigDataModels : DeploymentConfigBase
    {
        public List<DataModelConfigInfo> Models { get; set; } = new List<DataModelConfigInfo>();
        public override DeploymentConfigType ConfigType => DeploymentConfigType.DataModels;

        public bool AddDataModelWithFlowPath(string flowPath)
        {
            // Uses an exact, case-sensitive path comparison. A duplicate returns false and leaves
            // Models unchanged.
            if (this.Models.Any(e => e.FlowPath.Path == flowPath))
            {
                return false;
            }

            this.Models.Add(new DataModelConfigInfo
            {
                FlowPath = new FilePath
                {
                    Path = flowPath,
                    RelativePath = FilePath.GetRelativePath(flowPath, JaldaLinContext.ProjectController.CurrentProjectPath),
                },
            });
            return true;
        }

        public void RemoveDataModel(string flowPath)
        {
            this.Models.RemoveAll(e => e.FlowPath.Path == flowPath);
        }

        public override DeploymentConfigDisplayObjectBase CreateDisplayObject()
        {
            // Datamodels receives the same list object as Models, not a copy, so an edit made
            // through either shows in both.
            return new DeploymentConfigDataModelDisplayObject
            {
                DeploymentId = DeploymentId,
                Name = Name,
                Datamodels = Models
            };
        }
    }
}
