/*
 * Tracks a deployment's state; InProgress is shown to users as Deploying.
 */
using Selmerel.Core;

namespace Selmerel.Core;

    public enum DeploymentStatus
    {
        Unknown,
        Error,
        Warning,
        Running,
        [EnumDescription("Deploying")] InProgress,
        Undeployed,
    }
