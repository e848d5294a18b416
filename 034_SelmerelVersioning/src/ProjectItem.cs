/*
 * Abstract base for nodes of the project tree, carrying each item's version-control action, its
 * Parent link and on-disk flags. An item counts as checked out when its VcAction includes any of
 * the edit, add, rename, delete or move flags; each subclass decides how that extends to
 * descendants. XmlInclude lets the serializer handle both derived node kinds. Parent is not
 * serialized.
 */
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Core.Versioning;

namespace Selmerel.Versioning
{
    [XmlInclude(typeof(ProjectItemFile))]
    [XmlInclude(typeof(ProjectItemFolder))]
    public abstract class ProjectItem : NamedBase
    {
        public VcActionType VcAction { get; set; } = VcActionType.None;
        
        private const VcActionType CheckedOuActions = VcActionType.Edit | VcActionType.Add | VcActionType.Rename | VcActionType.Delete | VcActionType.Move;

        public abstract bool IsThisOrDescendentCheckedOut { get;  }
        
        protected ProjectItem() {}
        protected ProjectItem(string name) : base(name)
        {
        }

        /// <summary>
        /// Copy constructor: the copy shares Parent with the source but is not added to the
        /// parent's Members.
        /// </summary>
        protected ProjectItem(ProjectItem item) : base(item.Name)
        {
            Parent = item.Parent;
            ProjectType = item.ProjectType;
            VcAction = item.VcAction;
            MissingOnDisk = item.MissingOnDisk;
            TooltipText = item.TooltipText;
        }

        [XmlIgnore]
        public ProjectItemFolder Parent { get; set; }

        public ProjectType ProjectType { get; set; }

        /// <summary>
        /// A bitwise test, so Edit alone, or Edit combined with any other flag, counts.
        /// </summary>
        public bool IsCheckedOut => (VcAction &  CheckedOuActions) != 0;

        [XmlIgnore]
        public bool MissingOnDisk { get; set; }
        
        [XmlIgnore]
        public string TooltipText { get; set; }

        public bool IsProjectFile
        {
            get
            {
                return Name.GetFileType() == FileType.Cprj;
            }            
        }

        /// <summary>
        /// Folder items become ProjectItemFolder and everything else becomes a file. The name is
        /// the last segment of the server path, and no Parent is set.
        /// </summary>
        public static ProjectItem Create(VcItem item)
        {
            if (item.ItemType == ProjectItemType.Folder)

                return new ProjectItemFolder
                {
                    Name = FilePath.GetFileName(item.ItemServerPath),
                    VcAction = item.VcAction
                };

            return new ProjectItemFile
            {
                Name = FilePath.GetFileName(item.ItemServerPath),
                VcAction = item.VcAction
            };
        }
    }
}
