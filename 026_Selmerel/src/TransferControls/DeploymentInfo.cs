/*
 * Mutable value type grouping a config path, model names, views and deployment name; Views is null
 * by default.
 */
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.TransferControls
{
    public struct DeploymentInfo
    {
        public FilePath ConfigFilePath;
        public string DataModelName;
        public List<string> Views;
        public string VirtualDataModelName;
        public string DeploymentName;
    }
}
