/*
 * Gathers string constants for running Docker through a shell: error-message fragments, docker
 * command prefixes, response keys, bash and sudo fragments, operation names, container and host
 * output paths, deployment JSON keys and log categories. Every member is a const, so each
 * referencing assembly embeds the literal and must be rebuilt when a value changes.
 */
namespace Selmerel.DataTransfer.Server.Components.Docker
{
    public static class DockerConstants
    {
        public const string BashScript = "BashScript";
        /// <summary>
        /// These are lower-case fragments of error text, so a case-sensitive comparison only
        /// matches output that has the same casing.
        /// </summary>
        public const string AddressAlreadyInUse = "address already in use";
        public const string PortAlreadyAllocated = "port is already allocated";
        /// <summary>
        /// Contains two lazy (.*?) capture groups, so it only matches as intended when used as a
        /// regular expression.
        /// </summary>
        public const string ContainerNameAlreadyInUse = "The container name \"\"/(.*?)\"\" is already in use by container \"\"(.*?)\"\"\"";
        
        #region Docker commands
        /// <summary>
        /// The command prefixes have no trailing space, so a separator is needed before any
        /// appended arguments.
        /// </summary>
        public const string DockerRun = "docker run";
        public const string DockerPull = "docker pull";
        #endregion

        #region Docker responses
        /// <summary>
        /// Two spellings of the container id key, one without a space and one with it.
        /// </summary>
        public const string ContainerID = "ContainerID";
        public const string Container_ID = "Container ID";
        #endregion

        #region Bash
        public const string Echo = "echo";
        /// <summary>
        /// Clearing HISTCONTROL makes bash record every command, while ignorespace makes bash skip
        /// commands that start with a space.
        /// </summary>
        public const string EnableHistoryControl = "export HISTCONTROL=''";
        public const string IgnoreSpaceInHistoryControl = "export HISTCONTROL=ignorespace";
        /// <summary>
        /// sudo -S reads the password from standard input, and sh -c runs the string that follows
        /// as one command.
        /// </summary>
        public const string ExecuteAsRootInShell = "sudo -S sh -c";
        /// <summary>
        /// The prompt text sudo prints before it reads the password, including the trailing space.
        /// </summary>
        public const string SudoPasswordForUbuntuDefaultOutput = "[sudo] password for ubuntu: ";
        public const string Admin = "admin";
        /// <summary>
        /// Lower-case container status words in the form docker reports them.
        /// </summary>
        public const string Created = "created";
        public const string Exited = "exited";
        #endregion

        #region Operations
        /// <summary>
        /// The operation names equal DockerCommandType member names, so for example
        /// DockerCommandType.StopContainer.ToString() returns "StopContainer". DockerRunCommand has
        /// no member of the same name.
        /// </summary>
        public const string FindContainer = "FindContainer";
        public const string StartContainer = "StartContainer";
        #endregion

        #region File Paths
        public const string CopyFilesToContainer = "CopyFilesToContainer";
        public const string CopyFilesToSystem = "CopyFilesToSystem";

        // WeightsOutputs
        public const string ContainerWeightsOutputPath = "/workspace/output";  // The path where the output of the training is being saved inside the container.
        public const string GlobalWeightsOutputPath = "/home/ubuntu";          // Global path on the machine where output will be copied temporarily.
        #endregion

        #region Operations
        public const string StopContainer = "StopContainer";
        public const string GetAllContainers = "GetAllContainers";
        public const string GetStoppedContainers = "GetStoppedContainers";
        public const string InspectContainer = "InspectContainer";
        public const string DockerRunCommand = "DockerRunCommand";
        public const string RemoveContainer = "RemoveContainer";
        #endregion

        #region Initial Deployment - Docker
        public const string AddContainer = "Add Container";
        /// <summary>
        /// Key names in docker inspect JSON, where HostConfig.PortBindings maps each container port
        /// to bindings that carry a HostPort.
        /// </summary>
        public const string HostPort = "HostPort";
        public const string HostConfig = "HostConfig";
        public const string PortBindings = "PortBindings";
        public const string Port = "Port";
        public const string Id = "Id";
        #endregion

        #region Logs Access 
        public const string Logs = "Logs";
        public const string Training = "Training";
        #endregion
    }
}
