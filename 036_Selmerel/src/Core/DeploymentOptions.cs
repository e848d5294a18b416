/*
 * Holds per-deployment options, currently only a REST top folder path.
 */
using System;

namespace Selmerel.Core
{
    [Serializable]
    public class DeploymentOptions
    {
        public string RestTopFolderPath { get; set; }
    }
}
