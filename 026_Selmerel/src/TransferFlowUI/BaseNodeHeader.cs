/*
 * Drives the header of a diagram node: it expands and collapses the node, lists the diagram links
 * attached to it, and runs an in-place rename of the node's name. A left-button release anywhere
 * in the control reaches a handler that acts only when the click came from inside the Border named
 * ExpandCollapseNodeButton. That handler flips IsNodeExpanded on the BaseNodeData held in
 * DataContext and raises NodeExpand or NodeCollapse. InvokeRename swaps the name TextBlock for a
 * temporary TextBox found in the control template. The session ends when that box loses focus or
 * receives Enter, which writes the text back to ActionName. Most members cast DataContext straight
 * to BaseNodeData, so they need that context to be set first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server.DiagramWPF;
using Selmerel.TransferControls;
using Selmerel.UserInterface.WPF;
using Selmerel.WindowsControls;
using Northwoods.GoXam;
using Northwoods.GoXam.Layout;
using Northwoods.GoXam.Model;
using Node = Northwoods.GoXam.Node;

namespace Selmerel.TransferFlowUI
{
    public class BaseNodeHeader : System.Windows.Controls.Control, IDiagramNode, IHaveLinks
    {
        /// <summary>
        /// Filled on first read by GetDiagramObjectParent. A null result is not stored, so the tree
        /// walk is repeated until a parent is found.
        /// </summary>
        private IDiagramObject _DiagramObjectParent;

        public BaseNodeHeader()
        {
            // The handler is wired to the button release, not the press. This AddHandler overload
            // skips releases that a child element has already marked handled.
            AddHandler(MouseLeftButtonUpEvent,
                new RoutedEventHandler(ExpandCollapseNodeButton_MouseLeftButtonDown));
        }

        /// <summary>
        /// Resolves through the top-level object as a GoXam Node, then its Diagram and Model. The
        /// result is null if any step is missing or if the model is not a DiagramDocumentFlowModel.
        /// </summary>
        public IDiagramDocument Document => (((IDiagramObject)this).TopLevelObject as Node)?.Diagram?.Model as DiagramDocumentFlowModel;

        public bool IsRenaming { get; set; }

        public delegate void NodeCollapsed(object sender, EventArgs e);
        public delegate void NodeExpanded(object sender, EventArgs e);

        public event NodeExpanded NodeExpand;
        public event NodeCollapsed NodeCollapse;


        /// <summary>
        /// Recomputed on every read; nothing is cached.
        /// </summary>
        public IEnumerable<IDiagramLink> Links => GetLinks();

        private IEnumerable<IDiagramLink> GetLinks()
        {
            // Only two levels are tried: the direct visual parent, then one level higher when the
            // direct parent is not the Diagram itself.
            DependencyObject parent = VisualTreeHelper.GetParent(this);
            //if any control is attached to task e.g. tooltip or Task name textbox etc, get the parent of which is not diagram
            if (parent != null && !(parent is Northwoods.GoXam.Diagram))
            {
                parent = VisualTreeHelper.GetParent(parent); //datatemplate of node goes to diagram nav
            }

            Northwoods.GoXam.Diagram d = parent as Northwoods.GoXam.Diagram;
            if (d == null)
            {
                // A header that is not hosted directly, or one level down, in a Diagram reports no
                // links.
                return Enumerable.Empty<IDiagramLink>();
            }
            // The header acts as a port, so a link counts when this control is its FromPort or
            // ToPort. Each match is wrapped through BaseLinkControl.CreateDiagramLink.
            return d.Links.Where(link =>
                (link.FromPort == this || link.ToPort == this)).
                Select(link => BaseLinkControl.CreateDiagramLink(link));
        }

        #region IViewObject Members

        IDiagramObject IDiagramObject.DiagramObjectParent => _DiagramObjectParent ?? (_DiagramObjectParent = GetDiagramObjectParent());

        public bool SuspendsUpdates { get; set; }

        private IDiagramObject GetDiagramObjectParent()
        {
            DependencyObject parent = VisualTreeHelper.GetParent(this);
            // Climbs the visual tree until an IDiagramObject is met. Reaching the root gives null.
            while (!(parent is IDiagramObject))
            {
                if (parent == null)
                {
                    return null;
                }

                parent = VisualTreeHelper.GetParent(parent);
            }
            return parent as IDiagramObject;
        }

        #endregion IViewObject Members


        public void CollapseNode()
        {
            ((BaseNodeData)DataContext).IsNodeExpanded = false;

            NodeCollapse?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Uses the same expanded-state test as the mouse handler, so a toggle and a click on the
        /// button behave alike.
        /// </summary>
        public void ToogleNodeExpandCollapse()
        {
            if (((BaseNodeData)DataContext).IsNodeExpanded)
            {
                CollapseNode();
                return;
            }

            ExpandNode();
        }

        public void ExpandNode()
        {
            ((BaseNodeData)DataContext).IsNodeExpanded = true;

            NodeExpand?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void ExpandCollapseNodeButton_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            // Finds the Border that FindVisualParent reports for the element that was actually
            // clicked, so clicks elsewhere in the header can be filtered out.
            System.Windows.Controls.Border border = (e.OriginalSource as DependencyObject)?.FindVisualParent<System.Windows.Controls.Border>();

            // FindVisualParent can give null when no Border encloses the click source; that
            // release is ignored too.
            if (border?.Name != "ExpandCollapseNodeButton")
                return;

            if (((BaseNodeData)DataContext).IsNodeExpanded)
            {
                CollapseNode();
                return;
            }

            ExpandNode();
        }

        /// <summary>
        /// Part of Rename sessions.  Starts the session by presenting user with a text box control to edit node header
        /// </summary>
        public void InvokeRename()
        {
            // All three parts are looked up by name in the applied template. The arrow head is the
            // logical parent of the arrow Path and may be null, which later steps tolerate.
            System.Windows.Controls.TextBlock nodeNameTextBox = this.Template.FindName(DiagramConstants.NodeNameTextBlock, this) as System.Windows.Controls.TextBlock;
            System.Windows.Controls.TextBox tempEditTextBox = this.Template.FindName(DiagramConstants.TempEditTextBox, this) as System.Windows.Controls.TextBox;
            FrameworkElement arrowHead = (this.Template.FindName(DiagramConstants.arrow, this) as Path)?.Parent as FrameworkElement;

            // Without both the name block and the edit box no session starts, and IsRenaming stays
            // unchanged.
            if (nodeNameTextBox == null || tempEditTextBox == null)
                return;

            // The box is filled and shown before the commit handlers are attached.
            PrepareTextBoxForEdit(nodeNameTextBox, arrowHead, tempEditTextBox);
            SubscribeRenamingEvents(tempEditTextBox, nodeNameTextBox, arrowHead);
        }

        /// <summary>
        /// Initialize the textbox with it's contents
        /// </summary>
        private void PrepareTextBoxForEdit(System.Windows.Controls.TextBlock sourceTextBlock, FrameworkElement border, System.Windows.Controls.TextBox targetTextBox)
        {
            targetTextBox.Text = sourceTextBlock.Text;

            // If the TextBlock has no explicit Width, its Width is NaN. The sum then stays NaN,
            // which leaves the TextBox auto-sized.
            targetTextBox.Width = sourceTextBlock.Width + DiagramConstants.TextMargin;

            AdjustUIVisibility(sourceTextBlock, border, targetTextBox);

            // Focus comes first so that SelectAll highlights the whole name and typing replaces
            // it. The focus also matters because losing it later is what commits the rename.
            targetTextBox.Focus();
            targetTextBox.SelectAll();


            #region RenameSession

            // Cleared again in OnLostFocus once the edit is committed.
            IsRenaming = true;

            #endregion

        }

        /// <summary>
        /// This is to hide the arrowHead + textblock and show the editbox.
        /// </summary>
        /// <param name="nodeNameTextBlock">node name textblock element to be hidden</param>
        private void AdjustUIVisibility(System.Windows.Controls.TextBlock nodeNameTextBlock, FrameworkElement border, System.Windows.Controls.TextBox tempEditTextBox)
        {
            nodeNameTextBlock.Visibility = System.Windows.Visibility.Hidden;

            //check if arrowhead control exists, then hide it
            if (border != null)
            {
                border.Visibility = Visibility.Hidden;
            }

            tempEditTextBox.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        ///  Adds lost-focus and key events using temporary event handlers
        /// </summary>
        /// <param name="editTextBox">Edit box will be used to enter node header</param>
        /// <param name="nodeNameTextBlock">source where the node header is coming from</param>
        private void SubscribeRenamingEvents(System.Windows.Controls.TextBox editTextBox, System.Windows.Controls.TextBlock nodeNameTextBlock, FrameworkElement border)
        {
            // Both local handlers capture this session's elements and detach each other after
            // committing, so a session commits at most once and leaves no handlers behind.
            void OnLostFocus(object sender, RoutedEventArgs args)
            {
                var textBox = (System.Windows.Controls.TextBox)sender;

                // The visibility test stops a second commit once the box has already been hidden.
                // The hard cast throws if the sender is not a TextBox.
                if (textBox == null || textBox.Visibility != System.Windows.Visibility.Visible)
                {
                    return;
                }

                CommitRename(editTextBox, nodeNameTextBlock, border);

                args.Handled = true;

                IsRenaming = false;

                //remove eventhook
                editTextBox.LostFocus -= OnLostFocus;
                editTextBox.KeyDown -= OnKeyDown;
            }

            void OnKeyDown(object sender, KeyEventArgs keyEventArgs)
            {
                if (keyEventArgs != null && keyEventArgs.Key == Key.Enter)
                {
                    // Enter reuses the lost-focus path, with the key arguments serving as routed
                    // arguments. Because that path unhooks both handlers, the real focus loss that
                    // may follow does not commit again.
                    OnLostFocus(sender, keyEventArgs);
                }
            }

            editTextBox.LostFocus += OnLostFocus;
            editTextBox.KeyDown += OnKeyDown;
        }

        /// <summary>
        /// Restore from the rename state back into normal display mode. 
        /// </summary>
        private void CommitRename(System.Windows.Controls.TextBox editTextBox, System.Windows.Controls.TextBlock nodeNameTextBlock, FrameworkElement border)
        {
            // set underlying object name
            if (!(DataContext is BaseNodeData nodeData))
            {
                return;
            }

            nodeData.ActionName = editTextBox.Text;

            // hide the editbox
            editTextBox.Visibility = System.Windows.Visibility.Hidden;

            // The arrow head is shown again for every node kind except data model nodes.
            if (border != null && !(DataContext is DataModelNodeData))
            {
                border.Visibility = Visibility.Visible;
            }
            nodeNameTextBlock.Visibility = System.Windows.Visibility.Visible;

            // Headers inside an Overview diagram are registered under a separate key. For example,
            // a node with key A1 is stored as "overviewA1Header" there and as "A1Header" in the
            // main diagram.
            string prefix = this.FindVisualParent<Northwoods.GoXam.Diagram>() is Overview ? "overview" : string.Empty;
            nodeData.AddToDictionary(prefix + nodeData.Key + "Header", this);

        }

        /// <summary>
        /// Sets the displayed action name back to the Name of the underlying item.
        /// </summary>
        public void UpdateActionName()
        {
            ((BaseNodeData)DataContext).ActionName = ((BaseNodeData)DataContext).Item.Name;
        }
    }
}
