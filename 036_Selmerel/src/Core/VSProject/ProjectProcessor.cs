/*
 * Loads a project file into the Project model, merges groups that share the same Condition, and
 * writes the result back as indented XML. Refactor first folds item groups together and sorts
 * their items, then merges property groups. It returns the model without saving, so Save must be
 * called separately.
 */
using System.Xml;
using System.Xml.Serialization;

namespace Selmerel.Core.VSProject
{
    /// <summary>
    /// Class for processing csproj files
    /// </summary>
    public class ProjectProcessor
    {
        public Project Load(string filePath)
        {
            using (StreamReader reader = new StreamReader(filePath))
            {
                XmlSerializer deserializer = new XmlSerializer(typeof(Project));
                return (Project)deserializer.Deserialize(reader);
            }
        }

        public void Save(Project project, string filePath)
        {
            XmlWriterSettings settings = new XmlWriterSettings
            {
                OmitXmlDeclaration = true,
                Indent = true
            };

            // StreamWriter overwrites any existing file. With OmitXmlDeclaration set, the output
            // starts at the Project element.
            using (StreamWriter stream = new StreamWriter(filePath))
            using (XmlWriter writer = XmlWriter.Create(stream, settings))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Project));
                serializer.Serialize(writer, project);
            }
        }

        public Project Refactor(string filePath)
        {
            var project = Load(filePath);

            ConsolidateItemGroups(project);
            ConsolidatePropertyGroups(project);
            
            return project;
        }

        private void ConsolidatePropertyGroups(Project project)
        {
            // GroupBy is deferred and reads project.PropertyGroup each time it is enumerated, so
            // the ToArray below must run before Clear or the result would be empty. Groups that
            // differ only in Label are merged, keeping the first group's Label.
            var groupedItems = project.PropertyGroup
                .GroupBy(item => item.Condition);

            foreach (var group in groupedItems)
            {
                ConsolidatePropertyGroup(group);
            }

            var consolidatedGroups = groupedItems.Select(item => item.First()).ToArray();
            project.PropertyGroup.Clear();
            project.PropertyGroup.AddRange(consolidatedGroups);
        }
        
        private void ConsolidatePropertyGroup(IGrouping<string, PropertyGroup> group)
        {
            var firstGroup = group.First();
            // The loop includes the first group itself, which changes nothing because its null
            // fields are filled from the same null values.
            foreach (var currentGroup in group)
            {
                firstGroup.Consolidate(currentGroup);
            }
        }

        private void ConsolidateItemGroups(Project project)
        {
            var groupedItems = project.ItemGroup
                .GroupBy(item => item.Condition);
            
            foreach (var group in groupedItems)
            {
                ConsolidateItemGroup(group);
            }

            var consolidatedGroups = groupedItems.Select(item => item.First()).ToArray();
            foreach (var consolidatedGroup in consolidatedGroups)
            {
                // The sort key is the item's class name joined with its Operation, for example
                // "Compile" + "a.cs". A null Operation leaves just the class name.
                consolidatedGroup.Items.Sort((item1, item2) => JaldaLinContext.Comparers.CaseInsensitiveComparer.Compare(item1.GetType().Name + item1.Operation, item2.GetType().Name + item2.Operation));
            }

            project.ItemGroup.Clear();
            project.ItemGroup.AddRange(consolidatedGroups);
        }

        private void ConsolidateItemGroup(IGrouping<string, ItemGroup> group)
        {
            var firstGroup = group.First();
            // Skip(1) avoids appending the first group's items to itself, which would duplicate
            // them. For example, groups with 2 and 3 items become one group of 5.
            foreach (var currentGroup in group.Skip(1))
            {
                firstGroup.Items.AddRange(currentGroup.Items);
            }
        }
    }
}
