/*
 * Hosts a tree of one REST API set inside a navigation pane and turns keyboard, double-click and
 * rename events on that tree into edits of the set. The pane holds no selection or set of its own:
 * every action reads the selected node and the selected set from the browsers control, which it
 * looks up from the IDE on each access. A rename is written into the matching operation of the
 * set, and then the control is told that the set changed. A delete is passed straight to the
 * control.
 */
using QuaneniaSoftware.Windows.Controls.Navigation;


using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;

using Selmerel.UserInterface.WPF;
using Selmerel.WindowsControls;

using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Selmerel.QueryEditor.Api_Browser;

namespace Selmerel.QueryEditor
{
    public class ApiBrowserNavigationPanel : SelmerelNavigationPaneWPF
    {
        public ApiBrowserNavigationPanel() : base()
        {
        }

        public string path { get; set; }
        public string name { get; set; }

        /// <summary>
        /// Stores the set's full path and display name; the tree itself is only built when
        /// AddApiSource is called.
        /// </summary>
        public ApiBrowserNavigationPanel(string _path, string _name) : base()
        {
            path = _path;
            name = _name;
        }

        public ApiBrowserTree TreeControl { get; private set; }

        /// <summary>
        /// Fetched anew from the IDE's docked window on every access, so it reflects whichever
        /// browser window is registered at that moment.
        /// </summary>
        public ApiBrowsersControlWPF browsersControl => IdeManager.Instance.GetDockableWindowInnerControl("RESTApiBrowser") as ApiBrowsersControlWPF;

        /// <summary>
        /// Builds a fresh tree for the given set, wires its events and makes it the pane's content;
        /// TreeControl is null until this runs.
        /// </summary>
        public void AddApiSource(string restApiSetName, RestApiSet restApiSet)
        {
            TreeControl = new ApiBrowserTree();

            TreeControl.ApiSetName = restApiSetName;
            TreeControl.ApiSet = restApiSet;

            // The key handler is attached to the pane rather than the tree, so Delete and F2 reach
            // it from anywhere inside the pane.
            KeyDown += treeView1_KeyDown;
            TreeControl.BeforeRenameEdit += TreeControl_BeforeLabelEdit;
            TreeControl.AfterRenameEdit += TreeControl_AfterLabelEdit;
            TreeControl.MouseDoubleClick += TreeControl_MouseDoubleClick;

            Content = TreeControl;
        }

        private void TreeControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            TreeControl.BeginEdit();
        }

        private void treeView1_KeyDown(object sender, KeyEventArgs e)
        {
            // With no selected node in the browsers control, both keys are ignored.
            if (browsersControl.SelectedNode == null) return;
            switch (e.Key)
            {
                case Key.Delete:

                    DeleteNode();
                    break;

                case Key.F2:

                    RenameNode();
                    break;
            }
        }

        private void RenameNode()
        {
            TreeControl.BeginEdit();
        }

        private void DeleteNode()
        {
            browsersControl.RemoveOperationNode();
        }

        private void TreeControl_AfterLabelEdit(object sender, RenameNodeEventArgs e)
        {
            // GetType equality matches RestOperationNode exactly, not derived node types; an empty
            // label or any other node type cancels the edit and leaves the old text.
            if (e.Node.GetType() == typeof(RestOperationNode) && !string.IsNullOrEmpty(e.Label))
            {
                RenameOperationNode(e.Label);
            }
            else
            {
                e.CancelEdit = true;
            }
        }

        private void TreeControl_BeforeLabelEdit(object sender, RenameNodeEventArgs e)
        {
            // Path nodes cannot be renamed at all, so an edit started by F2 or a double-click on
            // them is cancelled before it opens.
            e.CancelEdit = e.Node.GetType() == typeof(RestPathNode);
        }

        /// <summary>
        /// Locates the selected node's path entry in the set, finds the operation under it and
        /// writes the new label into it; any exception, including the one for an operation with no
        /// text fields, is shown as an error dialog.
        /// </summary>
        private void RenameOperationNode(string newDescription)
        {
            try
            {
                var set = browsersControl.SelectedPaneApiSet;
                var SelectedNode = browsersControl.SelectedNode;

                var path = ApiBrowserApiSetHandler.FindPathInApiSet(set, SelectedNode);

                var index = set.Paths.IndexOf(path);
                // If the node's path is not in the set, nothing changes and the control is not
                // notified.
                if (index > -1)
                {
                    var operation = GetOperation(set.Paths[index].Operations, SelectedNode.Tag as RestOperation);

                    UpdateRestOperation(newDescription, operation);

                    browsersControl.ApiSetChanged();
                }
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
            }
        }

        private static RestOperation GetOperation(NamedObjectList<RestOperation> operations, RestOperation restOperation)
        {
            // Operations are matched by resource path and HTTP method, not by reference, so the
            // node's tag only needs equal values.
            return operations.Where(operation => operation.ResourcePath == restOperation.ResourcePath && operation.Method == restOperation.Method).FirstOrDefault();
        }

        /// <summary>
        /// Writes the label into the first field that already has text, in the order Description,
        /// Summary, Name; for example, with an empty Description and Summary "List users", only
        /// Summary becomes the new label.
        /// </summary>
        private static void UpdateRestOperation(string newLabel, RestOperation operation)
        {
            if (!string.IsNullOrEmpty(operation.Description))
            {
                operation.Description = newLabel;
            }
            else if (!string.IsNullOrEmpty(operation.Summary))
            {
                operation.Summary = newLabel;
            }
            else if (!string.IsNullOrEmpty(operation.Name))
            {
                operation.Name = newLabel;
            }
            else
            {
                throw new Exception(Messages.CannotChangeResource.Text);
            }
        }
    }
}
