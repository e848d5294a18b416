/*
 * Leaf node of the project tree: a file counts as checked out only through its own VcAction, and
 * its copy constructor copies the FileInfo reference along with the base fields.
 */
namespace Selmerel.Versioning
{
    public class ProjectItemFile : ProjectItem
    {
        public ProjectItemFile()
        {
        }

        public ProjectItemFile(ProjectItemFile item) : base(item)
        {
            FileInfo = item.FileInfo;
        }

        public ProjectItemFile(string name) : base(name)
        {
        }

        public override bool IsThisOrDescendentCheckedOut
        {
            get { return IsCheckedOut; }
        }

        public ProjectItemFileInfo FileInfo { get; set; }
    }
}
