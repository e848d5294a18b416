/*
 * Data describing a project node for a drag or clipboard operation. DragName returns the class's
 * full type name, "Selmerel.Transfer.ProjectNodePacket".
 */
using Selmerel.Core;
using Selmerel.Versioning;

namespace Selmerel.Transfer
{
    public class ProjectNodePacket
    {
        public static string DragName => typeof(ProjectNodePacket).FullName;

        public FileType FileType { get; set; }

        public ClipboardOperation Operation { get; set; }
        public string ProjectPath { get; set; }

        public string PhysicalPath { get; set; }

        public bool IsDirectory { get; set; }

        public ProjectItem TreeNodePath { get; set; }
    }
}
