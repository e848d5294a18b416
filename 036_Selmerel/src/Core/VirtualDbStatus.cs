/*
 * Virtual database states, numbered implicitly from Unknown = 0 to NotDeployed = 9 in declaration
 * order. InProgress has the description "Deploying", and Active, New and NotDeployed carry no
 * EnumDescription.
 */
namespace Selmerel.Core
{
    public enum VirtualDbStatus
    {
        [EnumDescription("Unknown")]
        Unknown,

        [EnumDescription("Error")]
        Error,
        
        [EnumDescription("Warning")]
        Warning,
        
        [EnumDescription("Running")]
        Running,

        /// <summary>
        /// Deployment is in progress.
        /// </summary>
        [EnumDescription("Deploying")]
        InProgress,
        [EnumDescription("Stopped")]Stopped,
        [EnumDescription("Scheduled")]Scheduled,
        Active,
        New,
        NotDeployed
    }
}
