/*
 * Reads and writes Project objects through the generic object persister under the name "Project".
 * After a database load it walks the tree and sets each item's Parent, which is not serialized.
 * After a file load it sets Name to the file path, which also renames the root folder.
 */
using System.Data;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Persistence;

namespace Selmerel.Versioning
{
    public class ProjectPersister : ObjectPersister<Project>
    {
        const string Project = "Project";

        public ProjectPersister() : base(Project, Project)
        {
        }

        protected override void PerformPostLoad(Project obj, IDbConnection connection)
        {
            base.PerformPostLoad(obj, connection);
            SetParent(obj.TopFolder);
        }

        protected override void PerformPostLoad(Project obj, string filePath)
        {
            base.PerformPostLoad(obj, filePath);
            obj.Name = filePath;
        }

        private static void SetParent(ProjectItemFolder parent)
        {
            foreach (ProjectItem item in parent.Members)
            {
                item.Parent = parent;
                if (item is ProjectItemFolder folder)
                {
                    SetParent(folder);
                }
            }
        }

    }
}
