/*
 * Pulls the payload out of a WPF drop and picks a processor for it by the payload's runtime type.
 * GetData first probes a fixed priority list of data formats, then every format the data object
 * offers, and returns the first non-null payload; GetProcessor then switches on that object's
 * type. Callers pass GetData's result to GetProcessor, and both methods return null when nothing
 * fits.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.Dataprep;
using Selmerel.QueryEditor;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Selmerel.TransferFlowUI.Atl
{
    /// <summary>
    /// Handles WPF drag-and-drop data (System.Windows.DragEventArgs).
    /// </summary>
    public class AtlDragDropHelperWPF
    {
        /// <summary>
        /// Format names written as full type names, used as keys when asking the drag data object
        /// for each kind of payload.
        /// </summary>
        private static readonly string SharedActionNode = "Selmerel.Dataprep.SharedActionNode";
        private static readonly string SharedConnectionNode = "Selmerel.Dataprep.TableNode";
        private static readonly string ChildObjectNode = "Selmerel.BaseControls.ChildObjectNode";
        private static readonly string ReferencedObjectNode = "Selmerel.BaseControls.ReferencedObjectNode";
        private static readonly string ElementNode = "Selmerel.BaseControls.ElementNode";
        private static readonly string TreeNodeFile = "Selmerel.WindowsControls.TreeNodeFileWPF";
        private static readonly string FSItem = "Selmerel.Core.Files.FSItem";

        /// <summary>
        /// Order sets priority: the first format here that yields a non-null payload is returned,
        /// even if later formats are present too.
        /// </summary>
        private static readonly string[] Nodes =
        {
            "Selmerel.Core.DatabaseTableInfoList", DataFormats.FileDrop, ProjectNodePacket.DragName,
            SharedActionNode, SharedConnectionNode, "Selmerel.Core.DatabaseInfo", ChildObjectNode,
            ReferencedObjectNode, ElementNode, TreeNodeFile, FSItem
        };

        /// <summary>
        /// Gets data from a WPF drag event.
        /// </summary>
        /// <param name="e">WPF DragEventArgs</param>
        /// <returns>The dragged data object</returns>
        public static object GetData(DragEventArgs e)
        {
            // Assigned inside the Any lambda as a side effect, so when Any stops at the first
            // match this holds that format's payload.
            object? value = null;

            // Try known custom node types first
            if (Nodes.Any(node => (value = e.Data.GetData(node)) != null))
                return value!;

            // Fallback: enumerate all available data formats
            foreach (var format in e.Data.GetFormats())
            {
                // Reached only when no listed format gave data; formats are tried in the order
                // GetFormats returns them, and one reported present but holding null is skipped.
                if (e.Data.GetDataPresent(format))
                {
                    var data = e.Data.GetData(format);
                    if (data != null)
                        return data;
                }
            }

            // No format carried data, so null is returned despite the non-nullable type; callers
            // must test for it before calling GetProcessor.
            return null!;
        }

        /// <summary>
        /// Creates a drag-drop processor based on the dragged data type.
        /// </summary>
        public static IDragDropProcessor GetProcessor(object value)
        {
            // A file drop arrives as a string array of paths and an FSItem list is reduced to its
            // first item, so multi-file drops use only the first entry, and an empty array or list
            // makes First throw. ChildObjectNode and ReferencedObjectNode share one processor
            // type. Null or any unlisted type reaches the discard arm and yields null.
            return value switch
            {
                ProjectNodePacket packet => new ProjectNodeDropProcessor(packet),
                DatabaseTableInfoList tableInfoList => new DatabaseTableDropProcessor(tableInfoList),
                TreeNodeFileWPF node => new TreeFileBrowserDropProcessor(node),
                string[] files => new FileDropProcessor(files.First()),
                SharedActionNode dflow => new ShareActionDropProcessor(dflow),
                DatabaseInfo connectionInfo => new DatabaseInfoDropProcessor(connectionInfo),
                Selmerel.BaseControls.ElementNode elementNode => new ElementNodeProcessor(elementNode),
                ChildObjectNode childNode => new ObjectNodeProcessor(childNode),
                ReferencedObjectNode refNode => new ObjectNodeProcessor(refNode),
                List<FSItem> filesDroppedItems => new FileDropProcessor(
                    filesDroppedItems.First().FullName
                ),
                _ => null!
            };
        }
    }
}
