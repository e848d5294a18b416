/*
 * Display form of a data model deployment, carrying its model list.
 */
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.DataContracts
{
    public class DeploymentConfigDataModelDisplayObject : DeploymentConfigDisplayObjectBase
    {
        public List<DataModelConfigInfo> Datamodels { get; set; } = new List<DataModelConfigInfo>();
    }
}
