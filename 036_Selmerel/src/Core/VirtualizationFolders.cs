/*
 * Project folder kinds, numbered 0 to 2, whose EnumDescription text differs from their member
 * names.
 */
namespace Selmerel.Core
{
    public enum VirtualizationFolders
    {
       [EnumDescription("Virtual Data Models")]
       ProjectFolderVirtualDataModel,
       [EnumDescription("Shared Connections")]
       ProjectFolderConnections,
       [EnumDescription("Parameters")]
       ProjectFolderParameters,
    }
}
