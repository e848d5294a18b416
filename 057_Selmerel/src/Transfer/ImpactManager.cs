/*
 * Finds and rewrites references from flow documents to shared resource paths. Every query starts
 * from LoadFlowDocuments, which lazily loads each file under a directory tree that passes
 * IsFlowDocument. LoadSharedPathUsers narrows those to documents that have actions using a given
 * path. BuildGraph turns the shared resource paths of every action into a two-way graph of
 * SharedItem nodes, and both ends record the names of the actions involved. SharedItemList and
 * SharedItemReferenceList are get-or-create lookups by name, so a repeated name always reuses one
 * node.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public class ImpactManager
    {
        /// <summary>
        /// Each document is loaded, changed and saved before the next one is read. A failure
        /// partway through leaves the earlier files already written.
        /// </summary>
        public static void ChangeSharedItemPath(string[] filePaths, string absolutePath, string newPath)
        {
            foreach (var filePath in filePaths)
            {
                FlowDocument document = FlowDocument.Load(filePath);
                document.ChangeSharedItemPath(absolutePath, newPath, false);
                document.Save(document.Name);
            }
        }

        /// <summary>
        ///     Gets the flow documents that use the given absolute shared path, with the names of the actions using it.
        /// </summary>
        public static IEnumerable<SharedItem> GetReferences(string directory, string absoluteUncPath)
        {
            SharedItemList items = new SharedItemList();

            foreach (FlowDocument fd in LoadSharedPathUsers(directory, absoluteUncPath, false))
            {
                // Each using document gets one SharedItem. Its Dependent list holds a reference
                // named after the document, and that reference lists every action that uses the
                // path.
                SharedItem sharedPaths = items.Get(fd.Name);
                SharedItemReference reference = sharedPaths.Dependent.Get(sharedPaths);

                var actions = fd.GetActionsForAbsolutePath(absoluteUncPath, false);
                foreach (FlowDocumentItemAction action in actions)
                {
                    reference.ActionNames.Add(action.Name);
                }
            }

            // Only the using documents are returned; no item is created for the queried path
            // itself.
            return items.ToArray();
        }

        public static SharedItemList BuildGraph(string directory)
        {
            SharedItemList items = new SharedItemList();

            foreach (FlowDocument fd in LoadFlowDocuments(directory))
            {
                SharedItem fdSharedPaths = items.Get(fd.Name);

                // Record all the dependents and dependencies in our shared item grapher
                foreach (FlowDocumentItemAction action in fd.Actions)
                {
                    // ActionNames is a plain list, so one path listed twice on an action records
                    // that action's name twice. For example, action Load using the same path twice
                    // adds "Load" two times on each side.
                    foreach (string uncPath in action.SharedResourcePaths.Select(item => item.UncPath))
                    {
                        SharedItem sp = items.Get(uncPath);

                        // Record flow document dependency on SharedPath
                        SharedItemReference fdSharedPath = fdSharedPaths.DependsOn.Get(sp);
                        fdSharedPath.ActionNames.Add(action.Name);

                        // Record SharedPath dependency on the Flow Document
                        SharedItemReference sharedPath = sp.Dependent.Get(fdSharedPaths);
                        sharedPath.ActionNames.Add(action.Name);
                    }
                }
            }

            return items;
        }

        /// <summary>
        /// The documents are yielded lazily, so files are loaded only as the caller enumerates.
        /// isFolder is passed through unchanged to the action query.
        /// </summary>
        public static IEnumerable<FlowDocument> LoadSharedPathUsers(string directory, string absoluteUncPath, bool isFolder)
        {
            foreach (FlowDocument fd in LoadFlowDocuments(directory))
            {
                var actions = fd.GetActionsForAbsolutePath(absoluteUncPath, isFolder);

                if (actions.Length > 0) yield return fd;
            }
        }

        public static IEnumerable<FlowDocument> LoadFlowDocuments(string directory)
        {
            DirectoryInfo info = new(directory);

            // The search covers all subdirectories. Files that fail IsFlowDocument are skipped
            // without being loaded.
            foreach (var filePath in FilePath.GetFiles(directory, "*.*", SearchOption.AllDirectories))
            {
                if (filePath.IsFlowDocument())
                    yield return FlowDocument.Load(filePath);
            }
        }

        /// <summary>
        /// Names are returned in the order the directory search yields the using documents.
        /// </summary>
        public static string[] GetDependentDocuments(string parentDirectory, string currentPath, bool isFolder)
        {
            List<string> names = new List<string>();

            foreach (FlowDocument fd in LoadSharedPathUsers(parentDirectory, currentPath, isFolder))
            {
                names.Add(fd.Name);
            }

            return names.ToArray();
        }
    }

    public class SharedItemList : NamedObjectList<SharedItem>
    {
        /// <summary>
        /// A missing name creates an item whose ResourceType is derived from the name by
        /// GetFileType, so later lookups reuse it.
        /// </summary>
        public SharedItem Get(string name)
        {
            if (TryGet(name, out SharedItem result))
                return result;
            result = new SharedItem { Name = name, ResourceType = name.GetFileType() };
            Add(result);
            return result;
        }
    }

    public class SharedItemReferenceList : NamedObjectList<SharedItemReference>
    {
        public SharedItemReference Get(SharedItem item)
        {
            // References are keyed by the referenced item's name, so two items with the same name
            // share one reference.
            if (TryGet(item.Name, out SharedItemReference result))
                return result;

            result = new SharedItemReference { Item = item };
            Add(result);
            return result;
        }
    }

    public class SharedItem : INamed
    {
        public SharedItemReferenceList Dependent { get; } = new();
        public SharedItemReferenceList DependsOn { get; } = new();
        public FileType ResourceType { get; set; }
        public string Name { get; set; }
    }

    public class SharedItemReference : INamed
    {
        public List<string> ActionNames { get; } = new List<string>();
        public SharedItem Item { get; set; }

        /// <summary>
        /// Name is excluded from XML and reads through to Item. Setting it renames the shared item
        /// itself, which every reference to that item sees. With no Item it reads as empty, and
        /// setting it does nothing.
        /// </summary>
        [XmlIgnore]
        public string Name
        {
            get
            {
                if (Item != null)
                    return Item.Name;
                return string.Empty;
            }
            set
            {
                if (Item != null)
                    Item.Name = value;
            }
        }
    }
}
