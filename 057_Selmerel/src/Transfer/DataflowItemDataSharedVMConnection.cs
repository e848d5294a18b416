using Selmerel.Core;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Represents the definition of a Shared <see cref="VMConnectInfo"/>.
    /// </summary>
    [FlowTemplateName("SharedVMConnection")]
    public class DataflowItemDataSharedVMConnection : DataflowItemDataSharedWebConnection
    {
        /// <summary>
        /// Gets the artifact type of the shared virtual machine connection.
        /// </summary>
        public new CatalogArtifactType ArtifactType => CatalogArtifactType.VirtualMachineInstance;

        /// <summary>
        /// The VM connect info of the current shared virtual machine connection.
        /// </summary>
        [ParameterContainer(8, ParameterLabel = "VMConnectInfo")]
        public VMConnectInfo VMConnectInfo { get; set; } = new VMConnectInfo();
        
        /// <summary>
        /// Indicates if the settings allow an auto start of the server
        /// </summary>
        public bool AutoStart { get; set; }
        
        /// <summary>
        /// Indicate if the settings allow an auto stop of the server
        /// </summary>
        public bool AutoStop { get; set; }
    }

}
