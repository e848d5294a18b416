/*
 * Shows a report layout's regions and fields as checkable tree nodes and keeps an AQL select list
 * in step with the checked fields. A checkbox click first runs a cardinality check that refuses
 * collections from different hierarchies. If the click is allowed, the new state spreads to
 * element nodes, which adds or removes their select items, and UpdateSelectedQuery rebuilds the
 * select list of a copied query in tree order and raises SelectQueryChanged. SetSelectedQuery
 * works the other way: it copies an incoming query and checks the nodes its select items name.
 * Field drags reorder siblings and raise FieldMoved, renames raise ItemRenamed and rebind node
 * Meta, and filled nodes are verified to pick image keys and tooltips from the list built in
 * CreateImageList.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parsers.Aql;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Selmerel.BaseControls;
using Selmerel.BaseControls.ImageList;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using Selmerel.Parsers.Atl;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using Selmerel.TransferControls.TextReport;
using Selmerel.TransferControls;
using Selmerel.BaseControlsWPF;
using IDataObject = System.Windows.IDataObject;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.DataPrepReadWPF.DataPrepReadSharedActionControls
{
	using ElementNode = Selmerel.BaseControls.ElementNode;
	using BaseNode = Selmerel.BaseControls.BaseNode;

	public class DataPrepMiningTreeWPF : ObjectTreeWPF
	{
		/// <summary>
		/// Backing field for SelectedQuery. The setter compares by reference, so assigning the
		/// instance already stored raises nothing.
		/// </summary>
		private Selmerel.Parsers.Atl.AtlAqlQuery _selectQuery;
		#region Constants

		private const string FieldVerificationError = @"FieldVerificationError";

		private const string RecordNodeWithWarning = @"RecordNodeWithWarning";

		private const string AppendObjectName = @"Append";

		private const string WinTheme = "Explorer::TreeView";

		/// <summary>
		/// The data type names are the base of every field image key, and the suffix constants
		/// below are appended to them: for example Integer + Fx + WithError gives
		/// IntegerFxWithError.
		/// </summary>
		private const string IntegerName = "Integer";

		private const string RealName = "Real";

		private const string BooleanName = "Boolean";

		private const string DateName = "Date";

		private const string StringName = "String";

		private const string ExpressionKeyAppend = "Fx";

		private const string ErrorKeyAppend = "WithError";

		private const string WarnKeyAppend = "WithWarning";

		/// <summary>
		/// Image key for element names containing "$". AssignImagesAndError leaves this key in
		/// place when the field verifies cleanly.
		/// </summary>
		private const string CompositeKeyFieldComponentConstant = "CompositeFieldComponent";

		/// <summary>
		/// Bar selectors for the nBar argument of the user32 scroll-position imports below.
		/// </summary>
		private const int SbHorizontal = 0;
		private const int SbVertical = 1;

		/// <summary>
		/// Win32 calls that read and set the scroll box position of the scroll bar on a window
		/// handle.
		/// </summary>
		[DllImport("user32.dll", CharSet = CharSet.Unicode)]
		private static extern int GetScrollPos(nint hWnd, int nBar);
		[DllImport("user32.dll", CharSet = CharSet.Unicode)]
		private static extern int SetScrollPos(nint hWnd, int nBar, int nPos, bool bRedraw);
		#endregion

		#region Property

		/// <summary>
		/// While true, Checked ignores every checkbox click.
		/// </summary>
		private bool _ModifiedByRefresh = false;

		/// <summary>
		/// Result flag of the cardinality check. Many helpers write it, IsNodeCheckingAllowed reads
		/// it, and Checked resets it to false before each check.
		/// </summary>
		private bool IsNodeCheckingNotAllowed { get; set; } = false;

		/// <summary>
		/// The state taken from the clicked node. SetCheck applies it to every element node that
		/// the check propagation reaches.
		/// </summary>
		private bool ShouldNodeBeChecked { get; set; } = false;

		private bool IsNodeClickedTwice { get; set; } = false;

		/// <summary>
		/// Deep copy of the query given to SetSelectedQuery. Its select list is overwritten in
		/// place on every update, and UpdateSelectedQuery does nothing while it is null.
		/// </summary>
		private Selmerel.Parsers.Atl.AtlAqlQuery TempQuery { get; set; }
		/// <summary>
		/// Re-entrancy guard. If a SelectQueryChanged handler causes another update, that inner
		/// update returns at once.
		/// </summary>
		private bool IsUpdating { get; set; }
		/// <summary>
		/// Select items of the checked fields. UpdateSelectItems keeps them free of duplicates by
		/// comparing expression text. The getter-only list keeps the same instance for the
		/// control's lifetime.
		/// </summary>
		public List<AqlSelectItemBase> SelectItems { get; } =  new List<AqlSelectItemBase>();

		/// <summary>
		/// Write-only property; raises SelectQueryChanged only when the reference changes.
		/// </summary>
		private Selmerel.Parsers.Atl.AtlAqlQuery SelectedQuery
		{
			set
			{
				if (_selectQuery == value)
				{
					return;
				}
				_selectQuery = value;

				OnSelectQueryChanged(new SelectQueryChangedEventArgs(value));
			}
		}

		#endregion

		#region Constructor

		public DataPrepMiningTreeWPF()
		{
			CustomInitialization();
		}

		#endregion
		#region Custom Constructor

		/// <summary>
		/// Text of the node selected last, captured in OnAfterSelect. RenameField uses it as the
		/// field's old name, since the node text may already hold the new label.
		/// </summary>
		string _OriginalLabel = string.Empty;
		Core.NetContext localNet = new Core.NetContext();

		public Selmerel.TransferControls.TextReport.ReportMiningBrowserWPF ReportMiningBrowser { get; set; }

		/// <summary>
		/// to handle the initialization of the class apart from designer generated code    
		/// </summary>
		private void CustomInitialization()
		{
			SetPropertiesToAttributes();
			SetEventsToControls();
		}

		/// <summary>
		/// Sets the properties of the control.
		/// </summary>
		private void SetPropertiesToAttributes()
		{
			// SkipSort makes AddChildren and AddElements keep metadata order instead of sorting by
			// name.
			SkipSort = true;
			AllowDrop = true;
		}


		public event EventHandler<SelectQueryChangedEventArgs> SelectQueryChanged;

		#endregion

		#region Method

		/// <summary>
		/// Wires up the event handlers of the tree.
		/// </summary>
		private void SetEventsToControls()
		{
			DragOver += TreeDragOver;
			Drop += TreeDragDrop;
			KeyDown += TreeKeyDown;
			BeforeRenameEdit += TreeBeforeLabelEdit;
			AfterRenameEdit += TreeAfterLabelEdit;
			NodeFilled += TreeNodeFilled;
			PreviewMouseUp += TreeMouseDown;
			// These routed events bubble up from each TreeViewItem, so one handler on the tree
			// covers every item at any depth.
			this.AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(TreeAfterExpand));
			this.AddHandler(TreeViewItem.CollapsedEvent, new RoutedEventHandler(TreeAfterCollapse));
			this.AddHandler(TreeViewItem.SelectedEvent, new RoutedEventHandler(OnAfterSelect));
			// CheckBox derives from ButtonBase, so checkbox clicks from any node arrive here;
			// Checked filters on OriginalSource to ignore other buttons.
			this.AddHandler(System.Windows.Controls.Primitives.ButtonBase.ClickEvent, new RoutedEventHandler(Checked));
			// Once the generator has created containers, a mouse handler is attached to each
			// root-level item's TreeViewItem. Nested items are not visited here.
			ItemContainerGenerator.StatusChanged += delegate {
				if (ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
				{
					foreach (var nodeViewModel in Items)
					{
						if (ItemContainerGenerator.ContainerFromItem(nodeViewModel) is TreeViewItem tv)
						{
							tv.MouseDown += TreeMouseDown;
						}
					}
				}
			};

			// The helper raises ItemDrag when a drag gesture starts on one of this tree's items.
			var helper = new DragDropHelper<TreeViewItem>(this);
			helper.ItemDrag += TreeItemDrag;
		}

		protected void OnAfterSelect(object sender, RoutedEventArgs e)
		{
			// Captures the label before any rename can change it; RenameField builds the old path
			// from this value.
			_OriginalLabel = SelectedNode.Text;
			AfterSelect?.Invoke(this,  e);
		}
		public event EventHandler<RoutedEventArgs> AfterSelect;

		/// <summary>
		/// Method to handle the checked event of a checkbox.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="mouseEventArgs"></param>
		private void Checked(object sender, RoutedEventArgs mouseEventArgs)
		{
			// Clicks whose original source is not a CheckBox, and clicks made while a refresh is
			// in progress, are ignored.
			if (_ModifiedByRefresh || !(mouseEventArgs.OriginalSource is CheckBox)){
				return;}

			// Helpers set the flag only on some paths, so it is cleared here to keep a previous
			// click's result from carrying over.
			IsNodeCheckingNotAllowed = false;
			IsNodeClickedTwice = false;
			// Walks up from the clicked checkbox to its TreeViewItem and takes that item's view
			// model.
			var treeNode = TreeViewItemFromChild(mouseEventArgs.OriginalSource as UIElement)?.DataContext as TreeViewNodeViewModel;

			if (treeNode == null) {
				return;}
			if (IsNodeCheckingAllowed(treeNode))
			{
				// At this point the click has already changed the node's IsChecked, so this
				// captures the new state, which is then pushed down to the elements before the
				// query is rebuilt.
				ShouldNodeBeChecked = GetCheckedState(treeNode);
				RecursivelyCheckNodes(treeNode);
				UpdateSelectedQuery();
			}
			else
			{
				// A refused click is reverted by unchecking the node the click just checked.
				SetCheckedState(treeNode, false);
			}
		}

		/// <summary>
		/// Method to handle the mouse down event of a treeview.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="mouseEventArgs"></param>
		private void TreeMouseDown(object sender, MouseButtonEventArgs mouseEventArgs)
		{
		}

		/// <summary>
		/// Method for the drag event of a treeview item.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="dragEventArgs"></param>
		private void TreeItemDrag(object sender, DragDropEventArgs<TreeViewItem> dragEventArgs)
		{
			AllowDrop = true;
			if (dragEventArgs.DraggedElement != null)
			{
				// The TreeViewItem is passed as both the drag source and the drag data, and any
				// effect is permitted.
				DragDrop.DoDragDrop(dragEventArgs.DraggedElement, dragEventArgs.DraggedElement, DragDropEffects.All);
			}
		}

		/// <summary>
		/// RenameField and RenameRegion look up the object by its new name right after raising
		/// this, so that lookup relies on handlers having applied the rename by then.
		/// </summary>
		internal event EventHandler<ItemRenamedArgs> ItemRenamed;
		internal event EventHandler<ObjectPath> ItemEnabledDisabled;
		private void RaiseItemRenamed(ObjectPath item, string newName)
		{
			ItemRenamed?.Invoke(this, new ItemRenamedArgs { Item = item, NewName = newName });
		}

		internal event EventHandler<FieldMovedArgs> FieldMoved;
		/// <summary>
		/// Index is the destination position and IndexBefore the source position, both in the
		/// layout's Fields order.
		/// </summary>
		private void RaiseFieldMovedEvent(ObjectPath container, int index, int indexBefore)
		{
			FieldMoved?.Invoke(this, new FieldMovedArgs { Container = container, Index = index, IndexBefore = indexBefore });
		}

		/// <summary>
		/// Method for the drag over event of a treeview item.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void TreeDragOver(object sender, DragEventArgs e)
		{
			// The pointer position is hit-tested to find the TreeViewItem under it.
			TreeViewItem targetItem = GetNodeAt(this, e.GetPosition(this));

			// GetNodeAt may return null when the pointer is over empty space, which is treated
			// as no drop target.
			if (!(targetItem?.DataContext is ObjectNode) && !(targetItem?.DataContext is ElementNode))
			{
				e.Effects = DragDropEffects.None;
				return;
			}

			// Move is the default. The switch below narrows it for element and object drags, and
			// keeps it when the data names no known node type.
			e.Effects = DragDropEffects.Move;

			var draggedNode = GetDraggedNode(e);

			// A field may only drop onto a field of the same container. A region may drop onto any
			// other object node, but not onto itself.
			e.Effects = draggedNode switch
			{
				ElementNode node => CanDropElement(node, ((FrameworkElement)targetItem)?.DataContext as TreeViewNodeViewModel) ? DragDropEffects.Move : DragDropEffects.None,
				ObjectNode => CanMoveRegion(draggedNode, ((FrameworkElement)targetItem)?.DataContext as TreeViewNodeViewModel) ? DragDropEffects.Move : DragDropEffects.None,
				_ => e.Effects
			};
		}


		/// <summary>
		/// Method for the drag drop event of a treeview item.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void TreeDragDrop(object sender, DragEventArgs e)
		{
			TreeViewItem targetItem = GetNodeAt(this, e.GetPosition(this));

			// Only field drops are acted on here; region drags get a Move effect during DragOver
			// but nothing is done on drop.
			if (GetDraggedNode(e) is ElementNode draggedNode)
			{
				ProcessElementDragDrop(draggedNode, targetItem.DataContext as TreeViewNodeViewModel);
			}
		}

		

		/// <summary>
		/// Method to handle the BeforeLabelEdit event.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void TreeBeforeLabelEdit(object sender, RenameNodeEventArgs e)
		{
			// Cancels every rename edit as it begins.
			e.CancelEdit = true;
		}

		/// <summary>
		/// Method to handle the KeyDown event of the treeview; the space key toggles the selected node.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void TreeKeyDown(object sender, KeyEventArgs e)
		{
			if (SelectedNode == null)
			{
				return;
			}
			if (e.Key == System.Windows.Input.Key.Space)
			{
				// The space key acts on the selected node only; other keys pass through unhandled.
				SelectedNode.Toggle();
			}
		}

		/// <summary>
		/// Handles the NodeFilled event of the tree by verifying the filled node and its fields.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="TreeViewNodeEventArgs"/> instance containing the event data.</param>
		private void TreeNodeFilled(object sender, TreeViewNodeEventArgs e)
		{
			var node = e.Node;
			if (node == null)
			{
				return;
			}
			// Both passes start from the tree's root rather than the filled node, so each fill
			// re-verifies from the top.
			VerifyAndShowError(node);
			ShowFieldVerificationErrorFieldInTree(node);
		}

		private void TreeAfterExpand(object sender, RoutedEventArgs e)
		{
			// The expansion state is stored on the node's ReportLayout so RefreshTreeExpansions
			// can restore it after a rebuild; the cast assumes every ObjectNode here carries a
			// ReportLayout.
			if (!(TreeViewItemFromChild(e.OriginalSource as UIElement).DataContext is ObjectNode node))
			{
				return;
			}

			((ReportLayout)node.Meta).IsExpanded = true;
		}

		private void TreeAfterCollapse(object sender, RoutedEventArgs e)
		{
			// Mirror of TreeAfterExpand; clears the stored expansion flag.
			if (!(TreeViewItemFromChild(e.OriginalSource as UIElement).DataContext is ObjectNode node))
			{
				return;
			}

			((ReportLayout)node.Meta).IsExpanded = false;
		}

		/// <summary>
		/// Method to handle the effects of an AfterLabelEdit event.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void TreeAfterLabelEdit(object sender, RenameNodeEventArgs e)
		{
			// Empty labels are rejected, and so are nodes whose text contains "$", which
			// AddElement marks as composite key components.
			if (string.IsNullOrEmpty(e.Label) || e.Node.Text.Contains("$"))
			{
				e.CancelEdit = true;
			}
			else
			{
				if (!string.IsNullOrEmpty(e.Label))
				{
					bool isLabelEdited = true;
					// Object nodes are renamed as regions; every other node is treated as a field.
					if (e.Node is ObjectNode objectNode)
					{
						isLabelEdited = RenameRegion(objectNode, e.Label);
					}
					else
					{
						isLabelEdited = RenameField(e.Node as ElementNode, e.Label);
					}
					if (!isLabelEdited)
					{
						e.CancelEdit = true;
					}
				}
			}

			// Returns keyboard focus to the tree after the edit ends, whether or not it was
			// accepted.
			Focus();
		}

		private void OnSelectQueryChanged(SelectQueryChangedEventArgs e)
		{
			SelectQueryChanged?.Invoke(this, e);
		}

		/// <summary>
		/// First cardinality check will be traversing the hierarchy above the node until the root node is hit.
		/// The hierarchy will be checked until the condition of no child object nodes is false.
		/// </summary>
		/// <param name="node"></param>
		private void CheckHierarchyForCheckedNode(TreeViewNodeViewModel node)
		{
			if (node.ParentNode == null)
			{
				return;
			}

			//without this, collections from the same hierarchy wouldn't get properly verified
			var parentNode = GetParentNodeExcludingChildObject(node);
			TraverseParentHierarchy(parentNode, node);
		}
		/// <summary>
		/// Climbs past collection ancestors. For example, a field under collection C, under
		/// collection B, under region A, returns A. It returns null if every ancestor up to the
		/// root is a ChildObjectNode.
		/// </summary>
		private TreeViewNodeViewModel GetParentNodeExcludingChildObject(TreeViewNodeViewModel node)
		{
			var parentNode = node.ParentNode;

			while (parentNode is ChildObjectNode)
			{
				parentNode = parentNode.ParentNode;
			}

			return parentNode;
		}

		/// <summary>
		/// From that ancestor up to the root, every non-element child that is not on the clicked
		/// node's own branch is searched for checked collections. Each search returns early once
		/// the flag is set.
		/// </summary>
		private void TraverseParentHierarchy(TreeViewNodeViewModel tempNode, TreeViewNodeViewModel originalNode)
		{
			while (tempNode != null)
			{
				if (tempNode.TreeItems.Count > 0)
				{
					foreach (var childNode in tempNode.TreeItems)
					{
						// IsDescendant(childNode, originalNode) is true when childNode is the
						// clicked node or one of its ancestors, so the clicked node's own branch
						// is excluded.
						if (childNode == tempNode || childNode is ElementNode || IsDescendant(childNode, originalNode))
						{
							continue;
						}

						CheckIfDifferentHierarchyParentContainsCheckedCollection(childNode);
					}
				}

				tempNode = tempNode.ParentNode;
			}
		}

		/// <summary>
		/// Tests whether ParentNode lies on node's ancestor chain, node itself included. For
		/// example, with C under B under A, IsDescendant(A, C) is true and IsDescendant(C, A) is
		/// false.
		/// </summary>
		private bool IsDescendant(TreeViewNodeViewModel ParentNode, TreeViewNodeViewModel node)
		{
			var currentNode = node;
			while (currentNode != null)
			{
				if (currentNode == ParentNode)
				{
					return true;
				}

				currentNode = currentNode.ParentNode;
			}

			return false;
		}

		/// <summary>
		/// Second cardinality check will check the siblings to the immediate parent node of the clicked node.
		/// </summary>
		/// <param name="node"></param>
		private bool IsSiblingChecked(TreeViewNodeViewModel node)
		{
			// Only a collection node that has a parent goes through the sibling test; every other
			// node passes it with the flag cleared.
			if (node is ChildObjectNode && node.ParentNode != null)
			{
				return CheckSiblings(node.ParentNode, node);
			}
			IsNodeCheckingNotAllowed = false;
			return true;
		}

		

		private bool GetCheckedState(TreeViewNodeViewModel item)
		{
			return item.IsChecked;
		}

		private void SetCheckedState(TreeViewNodeViewModel item, bool state)
		{
			item.IsChecked = state;
		}

		/// <summary>
		/// Another collection under the same parent blocks the click if it, or any node below it,
		/// is checked. For example, with a field checked under Orders, checking its sibling
		/// collection Returns is refused.
		/// </summary>
		private bool CheckSiblings(TreeViewNodeViewModel parentNode, TreeViewNodeViewModel currentNode)
		{
			foreach (var siblings in parentNode.TreeItems)
			{
				if (siblings != currentNode && !(siblings is ElementNode) && siblings is ChildObjectNode)
				{
					if (GetCheckedState(siblings) || IsAnyChildNodeOfCollectionChecked(siblings))
					{
						IsNodeCheckingNotAllowed = true;
						return false;
					}
				}
			}

			IsNodeCheckingNotAllowed = false;
			return true;
		}

		/// <summary>
		/// Walks up from the parent. At each collection ancestor it looks at that ancestor's other
		/// collection siblings with the shallower IsAnyChildNodeOfCollectionIsChecked, and the
		/// first hit refuses the click.
		/// </summary>
		private bool IsParentSiblingChecked(TreeViewNodeViewModel ParentNode)
		{
			while (ParentNode != null)
			{
				if (ParentNode is ChildObjectNode && ParentNode.ParentNode != null)
				{
					var node = ParentNode.ParentNode;
					if (node.TreeItems.Count > 0)
					{
						foreach (var childNode in node.TreeItems)
						{
							if (childNode != ParentNode && childNode is ChildObjectNode &&
							    IsAnyChildNodeOfCollectionIsChecked(childNode))
							{
								IsNodeCheckingNotAllowed = true;
								return false;
							}
						}
					}
				}

				ParentNode = ParentNode.ParentNode;
			}

			IsNodeCheckingNotAllowed = false;
			return true;
		}

		private void CheckIfDifferentHierarchyParentContainsCheckedCollection(TreeViewNodeViewModel node)
		{
			// Once the flag is set, every later call returns at once, so the first conflict found
			// ends the whole search.
			if (node == null || IsNodeCheckingNotAllowed)
			{
				return;
			}

			

			if (node is ChildObjectNode)
			{
				HandleChildObjectNode(node);
			}
			else
			{
				TraverseChildNodes(node);
			}
		}
		/// <summary>
		/// A checked collection sets the flag. If the collection has children, the assignment below
		/// then replaces the flag with the result of the descendant search.
		/// </summary>
		private void HandleChildObjectNode(TreeViewNodeViewModel node)
		{
			if (GetCheckedState(node))
			{
				IsNodeCheckingNotAllowed = true;
			}

			if (node.TreeItems.Count > 0)
			{
				IsNodeCheckingNotAllowed = IsAnyChildNodeOfCollectionChecked(node);
				if (IsNodeCheckingNotAllowed)
				{
					return;
				}

				foreach (var child in node.TreeItems)
				{
					if (child is ChildObjectNode)
					{
						IsNodeCheckingNotAllowed = IsAnyChildNodeOfCollectionChecked(child);
						if (IsNodeCheckingNotAllowed)
						{
							return;
						}
					}
				}
			}
		}

		/// <summary>
		/// Recurses into each child and stops as soon as a conflict has been flagged.
		/// </summary>
		private void TraverseChildNodes(TreeViewNodeViewModel node)
		{
			if (node.TreeItems.Count <= 0)
			{
				return;
			}

			foreach (var child in node.TreeItems)
			{
				CheckIfDifferentHierarchyParentContainsCheckedCollection(child);
				if (IsNodeCheckingNotAllowed)
				{
					return;
				}
			}
		}

		/// <summary>
		/// This is a helper method for checking nested collections from different hierarchies.
		/// This also covers multilevel parent node hierarchies.
		/// </summary>
		/// <param name="node"></param>
		/// <returns></returns>
		private bool IsAnyChildNodeOfCollectionChecked(TreeViewNodeViewModel node)
		{
			foreach (var child in node.TreeItems)
			{
				if (GetCheckedState(child))
				{
					return true;
				}

				if (child.TreeItems.Count > 0 && IsAnyChildNodeOfCollectionChecked(child))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Looks only at direct children, and descends only into the first ReferencedObjectNode it
		/// meets, returning that result. For example, with children [F1 unchecked, R referenced, F2
		/// checked], it returns R's result and never looks at F2.
		/// </summary>
		private bool IsAnyChildNodeOfCollectionIsChecked(TreeViewNodeViewModel node)
		{
			if (node == null)
			{
				return false;
			}
			if (node.TreeItems.Count <= 0)
			{
				return false;
			}

			foreach (var elements in node.TreeItems)
			{
				if (GetCheckedState(elements))
				{
					return true;
				}
				if (elements is ReferencedObjectNode)
				{
					return IsAnyChildNodeOfCollectionIsChecked(elements);
				}
			}

			return false;
		}

		/// <summary>
		/// For a field, a checked sibling field under the same parent clears a flag that the
		/// hierarchy scan may have set, so fields can be added next to an already checked field.
		/// </summary>
		private void CheckElementWithinSameCollection(TreeViewNodeViewModel node)
		{
			if (node is ElementNode)
			{
				var parent = node.ParentNode;
				
				if (parent?.TreeItems is { Count: > 0 })
				{
					foreach (var childNode in node.ParentNode.TreeItems)
					{
						if (GetCheckedState(childNode) && childNode != node)
						{
							IsNodeCheckingNotAllowed = false;
						}
					}
				}
			}
		}

		/// <summary>
		/// True for a field or reference node with no collection ancestor. CardinalityCheck skips
		/// every rule for such nodes, so the flag stays false from the reset in Checked.
		/// </summary>
		private bool IsElementOrReferenceWithNonCollectionParent(TreeViewNodeViewModel node)
		{
			if (!(node is ElementNode || node is ReferencedObjectNode))
			{
				return false;
			}

			while (node.ParentNode != null)
			{
				if (node.ParentNode is ChildObjectNode)
				{
					return false;
				}

				node = node.ParentNode;
			}

			return true;
		}

		/// <summary> 
		/// This is essentially the main method that determines whether a node is checked or not along with its siblings based on certain cardinality conditions. 
		/// </summary>
		/// <param name="node"></param>
		private void CardinalityCheck(TreeViewNodeViewModel node)
		{
			if (IsElementOrReferenceWithNonCollectionParent(node))
			{
				return;
			}

			if (!IsSiblingChecked(node))
			{
				return;
			}

			if (!IsParentSiblingChecked(node.ParentNode))
			{
				return;
			}

			CheckHierarchyForCheckedNode(node);
			CheckElementWithinSameCollection(node);
		}

		/// <summary>
		/// Runs the cardinality check and turns a flagged conflict into an info toast plus a false
		/// result.
		/// </summary>
		private bool IsNodeCheckingAllowed(TreeViewNodeViewModel node)
		{
			CardinalityCheck(node);
			if (IsNodeCheckingNotAllowed)
			{
				ToastNotification.ShowInfo("Two collection from different hierarchies are not allowed");
				return false;
			}
			return true;
		}


		/// <summary>
		/// Builds the path of the field's parent layout relative to the root layout, appends the
		/// old label, and raises ItemRenamed. A TransferException is shown as a validation message
		/// and cancels the edit. On success, the node's Meta is rebound to the field found under
		/// the new name.
		/// </summary>
		private bool RenameField(ElementNode elementNode, string newLabel)
		{
			try
			{
				var formerPath = ObjectPath.GetPathForObject(((ObjectNode)TreeItems[0]).Meta, ((ObjectNode)elementNode.ParentNode).Meta);
				if (formerPath == null)
				{
					return false;
				}

				var originalPath = new ObjectPath(formerPath, _OriginalLabel);
				RaiseItemRenamed(originalPath, newLabel);
			}
			catch (TransferException te)
			{
				InfoBoxWPF.ShowValidation(this, te.Message);
				return false;
			}

			// Find the new field and assign it to the current node as the meta
			ReportLayoutField newReportLayoutField = (ReportLayoutField)((ReportLayout)((ObjectNode)elementNode.ParentNode).Meta).Fields[newLabel, true];
			elementNode.Meta = newReportLayoutField;
			return true;
		}

		/// <summary>
		/// Raises ItemRenamed with the region's current path, then rebinds Meta from the parent
		/// layout. The parent's Referenced list is searched first and Children is used only if the
		/// name is not there.
		/// </summary>
		private bool RenameRegion(ObjectNode objectNode, string newLabel)
		{
			try
			{
				var originalPath = ObjectPath.GetPathForObject(((ObjectNode)TreeItems[0]).Meta, objectNode.Meta);
				if (originalPath == null)
				{
					return false;
				}

				RaiseItemRenamed(originalPath, newLabel);
			}
			catch (TransferException te)
			{
				InfoBoxWPF.ShowValidation(this, te.Message);
				return false;
			}

			var parentMeta = (ReportLayout)((ObjectNode)objectNode.ParentNode).Meta;
			var newlayout = (ReportLayout)((parentMeta.Referenced.IndexOf(newLabel) >= 0)
				? parentMeta.Referenced[newLabel]
				: parentMeta.Children[newLabel]);
			objectNode.Meta = newlayout;
			return true;
		}

		/// <summary>
		/// Reads the node from the drag data by node type format. When several formats are present,
		/// element wins over referenced, which wins over child.
		/// </summary>
		private TreeViewNodeViewModel GetDraggedNode(DragEventArgs dragEventArgs)
		{
			TreeViewNodeViewModel draggedNode = null;
			IDataObject dataObject = dragEventArgs?.Data;

			if (dataObject == null)
			{
				return null;
			}

			bool isElementNodePresent = dataObject.GetDataPresent("Selmerel.WindowsControls.ObjectTree+ElementNode");
			bool isReferencedNodePresent = dataObject.GetDataPresent("Selmerel.WindowsControls.ObjectTree+ReferencedObjectNode");
			bool isChildNodePresent = dataObject.GetDataPresent("Selmerel.WindowsControls.ObjectTree+ChildObjectNode");

			if (!isReferencedNodePresent && !isChildNodePresent && !isElementNodePresent)
			{
				return null;
			}

			if (isElementNodePresent)
			{
				draggedNode = (TreeViewNodeViewModel)dataObject.GetData("Selmerel.WindowsControls.ObjectTree+ElementNode");
			}
			else if (isReferencedNodePresent)
			{
				draggedNode = (TreeViewNodeViewModel)dataObject.GetData("Selmerel.WindowsControls.ObjectTree+ReferencedObjectNode");
			}
			else if (isChildNodePresent)
			{
				draggedNode = (TreeViewNodeViewModel)dataObject.GetData("Selmerel.WindowsControls.ObjectTree+ChildObjectNode");
			}

			return draggedNode;
		}

		/// <summary>
		/// The node is removed before it is inserted, so the destination index applies to the
		/// shortened list. For example, in [a,b,c,d], moving a to index 2 gives [b,c,a,d].
		/// </summary>
		private void MoveNode(TreeViewNodeViewModel node, int destinationIndex)
		{
			var parent = node.ParentNode;
			if (parent == null)
			{
				return;
			}

			int sourceIndex = parent.TreeItems.IndexOf(node);

			if (sourceIndex < 0)
			{
				return;
			}

			parent.TreeItems.RemoveAt(sourceIndex);
			parent.TreeItems.Insert(destinationIndex, node);

		}

		private void ProcessElementDragDrop(ElementNode draggedNode, TreeViewNodeViewModel destinationNode)
		{
			// Repeats the DragOver rule, so a drop onto a field of another container does nothing.
			if (!CanDropElement(draggedNode, destinationNode))
			{
				return;
			}

			if (destinationNode is not ElementNode destinationElementNode || draggedNode.Container is not ReportLayout container)
			{
				return;
			}

			// The target index comes from the layout's field order, not from the tree position, so
			// the moved node lands where the destination field sits in the layout. The tree is
			// reordered here, and FieldMoved lets listeners reorder the layout.
			int destinationIndex = container.Fields.IndexOf(destinationElementNode.Meta.Name);
			int sourceIndex = container.Fields.IndexOf(draggedNode.Meta.Name);
			// The tree is reordered, listeners are told the layout positions, and then the select
			// list is rebuilt so its order follows the new tree order.
			MoveNode(draggedNode, destinationIndex);
			RaiseFieldMovedEvent(ObjectPath.GetPathForObject(((ObjectNode)TreeItems[0]).Meta, container), destinationIndex, sourceIndex);
			UpdateSelectedQuery();
		}

		/// <summary>
		/// Containers are compared with Equals; a null or non-field destination yields false.
		/// </summary>
		private bool CanDropElement(ElementNode draggedNode, TreeViewNodeViewModel destinationNode)
		{
			return destinationNode is ElementNode && Equals(((ElementNode)destinationNode).Container, draggedNode.Container);
		}

		/// <summary>
		/// Any object node other than the dragged node itself accepts a region.
		/// </summary>
		private bool CanMoveRegion(TreeViewNodeViewModel draggedNode, TreeViewNodeViewModel destinationNode)
		{
			return destinationNode is ObjectNode && !ReferenceEquals(draggedNode, destinationNode);
		}

		

		/// <summary>
		/// Delimited layouts get the delimited variant of the region menu; both variants are built
		/// for the layout's region type.
		/// </summary>
		private void ShowObjectNodeMenu(ReportLayout layout, DataPrepTreeToolbarBuilderWPF builder)
		{

			if (layout.ContentType == UdContentType.Delimited)
			{

				builder.BuildObjectNodeMenuDelimited(layout.RegionType).Show(this);
			}
			else
			{
				builder
					.BuildObjectNodeMenu(layout.RegionType)
					.Show(this);
			}
		}

		/// <summary>
		/// Menu for the layout with no parent, with a separate variant for delimited content.
		/// </summary>
		private void ShowTopObjectMenu(ReportLayout layout, DataPrepTreeToolbarBuilderWPF builder)
		{

			if (layout.ContentType == UdContentType.Delimited)
			{

				builder.BuildTopObjectMenuDelimited()
					.Show(this);
			}
			else
			{
				builder.BuildTopObjectNodeMenu()
					.Show(this);
			}
		}

		/// <summary>
		/// Reapplies each layout's stored IsExpanded flag. Only expanded nodes are recursed into,
		/// and nodes that are not ObjectNodes are skipped. The parameter hides the TreeItems
		/// property of the same name.
		/// </summary>
		internal void RefreshTreeExpansions(IReadOnlyList<TreeViewNodeViewModel> TreeItems)
		{
			foreach (var node in TreeItems)
			{
				ObjectNode objectNode = node as ObjectNode;
				if (objectNode != null)
				{
					var reportLayout = objectNode.Meta as ReportLayout;

					if (reportLayout != null)
					{
						if (reportLayout.IsExpanded)
						{
							objectNode.Expand();
							RefreshTreeExpansions(objectNode.TreeItems);
						}
						else
						{
							objectNode.Collapse();
						}
					}
				}
			}
		}

		private void VerifyAndShowError(TreeViewNodeViewModel node)
		{
			// Whenever the tree has any root item, the node passed in is replaced by the root, so
			// the whole tree is verified; the argument is used only when the tree is empty.
			if (TreeItems.Count > 0)
			{
				node = TreeItems[0];
			}

			if (node == null)
			{
				return;
			}
			// if it is a child node, assign image based on error
			if (node is ElementNode elementNode)
			{
				VerifyAndAssignImages(elementNode);
				return;
			}

			if (node.TreeItems.Count > 0)
			{
				FilterThroughObjectAndElementNodes(node);
			}
		}

		/// <summary>
		/// Walks depth-first. Each region is recursed into and then given the Append image if it is
		/// an append region; each field is verified against its parent layout.
		/// </summary>
		private void FilterThroughObjectAndElementNodes(TreeViewNodeViewModel node)
		{
			foreach (var childNode in node.TreeItems)
			{

				if (childNode is ObjectNode objectNode)
				{
					FilterThroughObjectAndElementNodes(objectNode);
					AssignImageToAppendRegion(objectNode);
					continue;
				}

				var element = childNode as ElementNode;
				if (element == null)
				{
					continue;
				}

				var genericField = (ReportLayoutField)element.Meta;
				var layout = (ReportLayout)((childNode?.ParentNode as ObjectNode)?.Meta);
				if (layout == null)
				{
					continue;
				}

				// A new context for each field keeps messages from one field out of the next, so
				// the Messages count reflects this field alone.
				var context = new LayoutVerificationContext(layout);

				genericField.Verify(context, element.Index);

				AssignImagesAndError(genericField, context, element);
			}
		}

		private void ShowFieldVerificationErrorFieldInTree(TreeViewNodeViewModel node)
		{
			// Uses the same root substitution as VerifyAndShowError, but only the root's direct
			// field children are verified again.
			if (TreeItems.Count > 0)
			{
				node = TreeItems[0];
			}

			if (node == null)
			{
				return;
			}
			// if it is a child node, assign image based on error
			if (node is ElementNode elementNode)
			{
				VerifyAndAssignImages(elementNode);
				return;
			}

			if (node.TreeItems.Count <= 0)
			{
				return;
			}

			foreach (var internalNode in node.TreeItems)
			{

				if (internalNode is not ElementNode currentNode)
				{
					continue;
				}

				VerifyAndAssignImages(currentNode);
			}
		}



		

		/// <summary>
		/// Verifies one field against its parent node's layout and applies the resulting image and
		/// tooltip.
		/// </summary>
		private void VerifyAndAssignImages(ElementNode elementNode)
		{
			var genericField = (ReportLayoutField)elementNode.Meta;

			var layout = (ReportLayout)((elementNode.ParentNode as ObjectNode)?.Meta);
			var context = new LayoutVerificationContext(layout);
			genericField.Verify(context, elementNode.Index);

			AssignImagesAndError(genericField, context, elementNode);
		}

		/// <summary>
		/// Only the ImageKey of append regions changes; every other region keeps its key.
		/// </summary>
		private void AssignImageToAppendRegion(ObjectNode node)
		{
			var checkBox = new CheckBox
			{
				IsChecked = node.IsSelected,
				VerticalAlignment = VerticalAlignment.Center,
				Foreground = Brushes.Red
			};
			if (node.Meta is ReportLayout { IsAppendRegion: true })
			{
				node.ImageKey = AppendObjectName;
			}
		}

		/// <summary>
		/// Calculated fields get the Fx key, with WithError added if verification produced
		/// messages; the tooltip is the first message, or else the expression. For example, a
		/// calculated Real field with one message gets RealFxWithError. Clean, non-calculated
		/// composite components keep their key and tooltip.
		/// </summary>
		private void AssignImagesAndError(ReportLayoutField field, VerificationContext context,
			TreeViewNodeViewModel internalNode)
		{
			if (field.IsCalculated)
			{
				if (context.Messages.Count > 0)
				{
					internalNode.ImageKey = GetImageKey(field.DataType, true, ErrorType.Error);
					internalNode.ToolTip = context.Messages[0].Message;
				}
				else
				{
					internalNode.ImageKey = GetImageKey(field.DataType, true);
					internalNode.ToolTip = field.Expression;
				}

				return;
			}

			if (context.Messages.Count > 0)
			{
				internalNode.ImageKey = GetImageKey(field.DataType, errorType: ErrorType.Error);
				internalNode.ToolTip = context.Messages[0].Message;
			}
			else
			{
				if (internalNode.ImageKey != CompositeKeyFieldComponentConstant)
				{
					internalNode.ImageKey = GetImageKey(field.DataType);
					internalNode.ToolTip = string.Empty;
				}
			}
		}

		/// <summary>
		/// Makes the same key choice as AssignImagesAndError but returns the key. In the clean,
		/// non-calculated case it also writes the key to the node, and it returns an empty string
		/// for composite components.
		/// </summary>
		public string GetImageKey(ReportLayoutField field, VerificationContext context,
			TreeViewNodeViewModel internalNode)
		{
			if (field.IsCalculated)
			{
				return context.Messages.Count > 0
					? GetFieldImageKey(field.DataType, true, ErrorType.Error)
					: GetFieldImageKey(field.DataType, true);
			}

			if (context.Messages.Count > 0)
			{
				return GetFieldImageKey(field.DataType, errorType: ErrorType.Error);
			}

			return internalNode.ImageKey != CompositeKeyFieldComponentConstant
				? internalNode.ImageKey = GetFieldImageKey(field.DataType)
				: string.Empty;
		}



		/// <summary>
		/// Registers all five key variants for each of the five data types, which gives every key
		/// that GetImageKey can build for those types except an expression key with a warning
		/// suffix.
		/// </summary>
		private void CreateDataTypeImageList(ImageListWPF imageList)
		{
			CreateFieldImages(
				imageList,
				new DataPrepFieldImagesDto(
					IntegerName,
					Localizable.Images.RmInteger,
					Localizable.Images.RmIntegerFx));

			CreateFieldImages(
				imageList,
				new DataPrepFieldImagesDto(
					StringName,
					Localizable.Images.RmString,
					Localizable.Images.RmStringFx));

			CreateFieldImages(
				imageList,
				new DataPrepFieldImagesDto(
					RealName,
					Localizable.Images.RmReal,
					Localizable.Images.RmRealFx));

			CreateFieldImages(
				imageList,
				new DataPrepFieldImagesDto(
					BooleanName,
					Localizable.Images.RmBoolean,
					Localizable.Images.RmBooleanFx));

			CreateFieldImages(
				imageList,
				new DataPrepFieldImagesDto(
					DateName,
					Localizable.Images.RmDate,
					Localizable.Images.RmDateFx));
		}

		/// <summary>
		/// For a base key such as Date it adds Date, DateFx, DateWithError, DateFxWithError and
		/// DateWithWarning, with error and warning images drawn in the matching ImageMode.
		/// </summary>
		private void CreateFieldImages(ImageListWPF imageList,
			DataPrepFieldImagesDto imagesDto)
		{
			string fieldImageKey = imagesDto.FieldImageKey;
			string fieldImage = imagesDto.FieldImage;
			string expressionFieldImage = imagesDto.ExpressionFieldImage;

			imageList.Images.Add(
				fieldImageKey,
				IconManager.GetImage(fieldImage));

			imageList.Images.Add(
				fieldImageKey + ExpressionKeyAppend,
				IconManager.GetImage(expressionFieldImage));

			imageList.Images.Add(
				fieldImageKey + ErrorKeyAppend,
				IconManager.GetImage(fieldImage, ImageMode.InError));

			// This literal equals ExpressionKeyAppend followed by ErrorKeyAppend, which is the key
			// GetImageKey builds for a calculated field with errors.
			imageList.Images.Add(
				fieldImageKey + "FxWithError",
				IconManager.GetImage(expressionFieldImage, ImageMode.InError));

			imageList.Images.Add(
				fieldImageKey + WarnKeyAppend,
				IconManager.GetImage(fieldImage, ImageMode.Warn));
		}

		/// <summary>
		/// Fields take ShouldNodeBeChecked and update their select items. A root-level region first
		/// pushes its own state to its direct child regions. After that, only the node's direct
		/// field children are recursed into, so a nested region reached here does not change its
		/// own sub-regions.
		/// </summary>
		private void RecursivelyCheckNodes(TreeViewNodeViewModel node)
		{

			if (node == null)
			{
				return;
			}

			if (node is ElementNode elementNode)
			{
				SetCheck(elementNode);
			}
			else if (node is ObjectNode headNode)
			{
				// Only regions sitting at the root level of the tree cascade to their child
				// regions.
				if (TreeItems.Contains(headNode))
				{
					SetAllSingleEntityNodes(headNode);
				}
			}

			foreach (ElementNode childNode in node.TreeItems.OfType<ElementNode>())
			{
				{
					RecursivelyCheckNodes(childNode);
				}

			}
		}

		/// <summary>
		/// Each child region gets the root's checked state, is recursed into, and then the query is
		/// rebuilt, once for each child.
		/// </summary>
		private void SetAllSingleEntityNodes(ObjectNode rootNode)
		{
			foreach (var child in rootNode.TreeItems.OfType<ObjectNode>())
			{
				SetCheckedState(child, GetCheckedState(rootNode));
				ShouldNodeBeChecked = GetCheckedState(rootNode);
				RecursivelyCheckNodes(child);
				UpdateSelectedQuery();
			}
		}

		/// <summary>
		/// Sets the node's state and, for BaseNode instances, adds or removes its select item to
		/// match.
		/// </summary>
		private void SetCheck(TreeViewNodeViewModel node)
		{
			SetCheckedState(node, ShouldNodeBeChecked);

			if (node is not BaseNode baseNode)
			{
				return;
			}

			UpdateSelectItems(baseNode, ShouldNodeBeChecked);
		}

		/// <summary>
		/// Deep-copies the query, empties the copy's select list, clears SelectItems, and then maps
		/// each original item onto the tree. A double wildcard checks the root and walks wildcard
		/// nodes, a plain item checks the field its dotted path names, and other kinds are ignored.
		/// Finally, the copy's list is rebuilt from the checked nodes.
		/// </summary>
		public void SetSelectedQuery(AtlAqlQuery query)
		{
			if (query == null)
			{
				return;
			}
			TempQuery = (AtlAqlQuery)ObjectCopier.Copy(query);
			if (TempQuery == null)
			{
				return;
			}

			// The items are read from the original before the copy is emptied. If the original has
			// no select items, the method returns with SelectItems untouched and no event raised.
			var items = query.Query?.Select?.Items;
			TempQuery.Query?.Select?.Items?.Clear();

			if (items == null)
			{
				return;
			}
			SelectItems?.Clear();
			foreach (var selectItemBase in items)
			{
				switch (selectItemBase)
				{
					case AqlSelectItemDoubleWildCard doubleWildCard:
						ConvertDoubleStarToDirectReferences(doubleWildCard);
						break;
					case AqlSelectItem singleItem:
						SelectSingleItem(singleItem);
						break;
				}
			}
			UpdateSelectedQuery();
		}

		/// <summary>
		/// Splits a token such as Orders.Amount on dots: every part but the last names a region
		/// below the root, and the last names a field. If nothing matches, nothing is checked.
		/// </summary>
		private void SelectSingleItem(AqlSelectItem singleItem)
		{
			var token = singleItem.Expression?.Token;
			var tokens = token?.Split(".");

			if (string.IsNullOrEmpty(token))
			{
				return;
			}

			if (tokens == null)
			{
				return;
			}

			var node = GetElementNode(TreeItems, tokens, tokens.Length);
			if (node == null)
			{
				return;
			}
			SetCheckedState(node, true);
			UpdateSelectItems(node, true);
		}

		/// <summary>
		/// Starts from the first root item, so the first token names a child of the root, not the
		/// root itself. A single token such as Amount resolves to a field directly under the root.
		/// A missing step makes every later lookup return null.
		/// </summary>
		private BaseNode GetElementNode(IReadOnlyList<TreeViewNodeViewModel> TreeItems, IReadOnlyList<string> tokens, int size)
		{
			var node = TreeItems[0];

			for (int i = 0; i < size; i++)
			{
				string currentToken = tokens[i];
				if (i == size - 1)
				{
					node = GetLeafNode(node, currentToken);
				}
				else
				{
					node = GetChildNode(node, currentToken);
				}
			}
			return (BaseNode)node;
		}

		/// <summary>
		/// Returns the first object child whose text equals the token exactly, or null.
		/// </summary>
		private ObjectNode GetChildNode(TreeViewNodeViewModel rootNode, string token)
		{
			if (rootNode == null)
			{
				return null;
			}

			foreach (var childNode in rootNode.TreeItems)
			{
				if (childNode is ObjectNode objectNode && objectNode.Text == token)
				{
					return objectNode;
				}
			}

			return null;
		}

		/// <summary>
		/// Returns the first field child whose text equals the token exactly, or null.
		/// </summary>
		private ElementNode GetLeafNode(TreeViewNodeViewModel rootNode, string token)
		{
			if (rootNode == null)
			{
				return null;
			}

			foreach (var childNode in rootNode.TreeItems)
			{
				if (childNode is ElementNode elementNode && elementNode.Text == token)
				{
					return elementNode;
				}
			}
			return null;
		}

		/// <summary>
		/// A double wildcard with an empty prefix is ignored; otherwise the root is checked and the
		/// walk starts from it.
		/// </summary>
		private void ConvertDoubleStarToDirectReferences(AqlSelectItemDoubleWildCard doubleItemWildCard)
		{
			var prefixToken = doubleItemWildCard.Prefix?.Token;

			if (string.IsNullOrEmpty(prefixToken))
			{
				return;
			}

			var rootNode = TreeItems[0];
			SetCheckedState(rootNode, true);
			RecursivelyTraverseTree(rootNode, prefixToken);
		}

		/// <summary>
		/// Descends into referenced and collection nodes whose own wildcard prefix is a leading
		/// part of the double-wildcard prefix, compared ordinally. For example, a node with prefix
		/// Customer matches Customer.Orders, and a null prefix becomes an empty string, which every
		/// prefix starts with. Fields met along the way are selected.
		/// </summary>
		private void RecursivelyTraverseTree(TreeViewNodeViewModel rootNode, string prefixToken)
		{
			if (rootNode == null || string.IsNullOrEmpty(prefixToken))
			{
				return;
			}

			foreach (var childNode in rootNode.TreeItems)
			{
				switch (childNode)
				{
					case ReferencedObjectNode { SelectItem: AqlSelectItemWildCard wildCard } referencedRoot
						when prefixToken.StartsWith(wildCard.Prefix?.Token ?? string.Empty, StringComparison.Ordinal):
						{
							SetCheckedState(referencedRoot, true);
							RecursivelyTraverseTree(referencedRoot, prefixToken);
							// After descending, the direct fields of every referenced sibling at
							// that level are selected as well.
							SelectSiblingChildElementNodes(referencedRoot.ParentNode?.TreeItems);
							break;
						}
					case ChildObjectNode { SelectItem: AqlSelectItemWildCard wildCard } childRoot
						when prefixToken.StartsWith(wildCard.Prefix?.Token ?? string.Empty, StringComparison.Ordinal):
						{
							SetCheckedState(childRoot, true);
							RecursivelyTraverseTree(childRoot, prefixToken);
							SelectSiblingChildElementNodes(childRoot?.ParentNode?.TreeItems);
							break;
						}
					case ElementNode element:
						UpdateSelectItems(element, true);
						break;
				}
			}
		}

		private void SelectSiblingChildElementNodes(IEnumerable<TreeViewNodeViewModel> siblingNodes)
		{
			if (siblingNodes == null)
			{
				return;
			}

			foreach (var node in siblingNodes)
			{
				if (node is not ReferencedObjectNode referencedRoot)
				{
					continue;
				}

				foreach (var childNode in referencedRoot.TreeItems)
				{
					if (childNode is ElementNode element)
					{
						UpdateSelectItems(element, true);
					}
				}
			}
		}


		/// <summary>
		/// Acts only on nodes whose select item is an AqlSelectItem with an expression. Duplicates
		/// are detected by expression text. Adding checks the node, and removing unchecks it and
		/// passes the node's own item to List.Remove.
		/// </summary>
		private void UpdateSelectItems(BaseNode elementNode, bool addToSelectItems)
		{
			if (elementNode?.SelectItem is not AqlSelectItem selectItem)
			{
				return;
			}

			if (SelectItems == null || selectItem.Expression == null)
			{
				return;
			}
			
			var itemExists = SelectItems.OfType<AqlSelectItem>().Any(aqlSelectItem => aqlSelectItem.Expression != null && aqlSelectItem.Expression.Expression == selectItem.Expression.Expression);
			if (addToSelectItems)
			{
				if (itemExists)
				{
					return;
				}
				SelectItems.Add(selectItem);
				SetCheckedState(elementNode, true);
			}
			else
			{
				if (!itemExists)
				{
					return;
				}
				SelectItems.Remove(selectItem);
				SetCheckedState(elementNode, false);
			}
		}

		/// <summary>
		/// The copy is changed in place, so SelectQueryChanged always carries the same query
		/// instance with a newly built select list.
		/// </summary>
		private void UpdateSelectedQuery()
		{
			if (IsUpdating)
			{
				return;
			}
			if (TempQuery == null)
			{
				return;
			}
			var query = TempQuery;
			var itemsInOrder = SetItemsInOrder();
			query.Query.Select.Items = itemsInOrder;

			IsUpdating = true;
			// The same TempQuery instance is reused each time, so the stored reference is cleared
			// first to let the SelectedQuery setter raise SelectQueryChanged on every update.
			_selectQuery = null;
			SelectedQuery = query;
			IsUpdating = false;
		}

		/// <summary>
		/// The select order comes from the tree, not from click order: checked fields are listed in
		/// depth-first order from the root. SelectItems is not read here.
		/// </summary>
		private AqlItemList<AqlSelectItemBase> SetItemsInOrder()
		{
			AqlItemList<AqlSelectItemBase> itemList = new AqlItemList<AqlSelectItemBase>();
			var rootNode = TreeItems[0];

			if (rootNode != null)
			{
				TraverseNodesRecursively(rootNode, itemList);
			}

			return itemList;
		}

		/// <summary>
		/// Checked fields add their select item, unchecked fields are skipped, object nodes are
		/// descended, and other node kinds are passed over.
		/// </summary>
		private void TraverseNodesRecursively(TreeViewNodeViewModel rootNode, ICollection<AqlSelectItemBase> itemList)
		{
			foreach (var childNode in rootNode.TreeItems)
			{
				switch (childNode)
				{
					case ElementNode element when GetCheckedState(element):
						itemList.Add(element.SelectItem);
						break;
					case ElementNode:
						continue;
					case ObjectNode:
						TraverseNodesRecursively(childNode, itemList);
						break;
				}
			}
		}

		

		private bool IsArrowClicked(MouseEventArgs e)
		{
			return false;
		}

		/// <summary>
		/// After the base handling, AfterSelect is raised only if the click left the node selected,
		/// which also refreshes _OriginalLabel.
		/// </summary>
		protected override void HandleNodeClick(TreeViewNodeViewModel node)
		{
			base.HandleNodeClick(node);
			if (node.IsSelected)
			{
				OnAfterSelect(this, new RoutedEventArgs());
			}
		}



		

		#endregion
		#region Enum 
		/// <summary>
		/// Creates a 24 by 24 list with fixed region keys, assigns it to ImageList, and then adds
		/// the remaining keys and the data type variants to that same list.
		/// </summary>
		protected override void CreateImageList()
		{
			var imageList = new ImageListWPF(new System.Windows.Size(24, 24));

			imageList.Images.Add(CompositeKeyFieldComponentConstant, IconManager.GetImage(Localizable.Images.RmCompositeField));
			imageList.Images.Add("Table", IconManager.GetImage(Localizable.Images.RmRecordRegion));
			imageList.Images.Add("__Parent", IconManager.GetImage(Localizable.Images.RuleParentObject16));
			imageList.Images.Add("Ref", IconManager.GetImage(Localizable.Images.RmDataRegion));
			imageList.Images.Add("Child", IconManager.GetImage(Localizable.Images.RmCollectionRegion));
			ImageList = imageList;

			ImageList.Images.Add(FieldVerificationError, IconManager.GetImage(Localizable.Images.FieldVerificationError, ImageMode.Normal));
			ImageList.Images.Add(AppendObjectName, IconManager.GetImage(Localizable.Images.RmAppendRegion));
			ImageList.Images.Add(RecordNodeWithWarning,
				IconManager.GetImage(Localizable.Images.RmRecordRegion, ImageMode.Warn));

			CreateDataTypeImageList(ImageList);
		}

		/// <summary>
		/// Selects the image key suffix: none, WithWarning or WithError.
		/// </summary>
		private enum ErrorType
		{
			None = 0,
			Warning = 1,
			Error = 2,
		}
		#endregion
		   
		   

		#region Object Tree Manipulation

		/// <summary>
		/// Adds fields if ShowElementNode is set, references always, and children if ShowChildNodes
		/// is set, in that order. It then replaces the header of every root-level TreeViewNode with
		/// an unchecked CheckBox showing the header text.
		/// </summary>
		public void BuildThisTree2(IMetaObject Meta)
		{
			if (ShowElementNode)
			{
				AddElements(Meta);
			}

			AddParentAndReferenced(Meta);

			if (ShowChildNodes)
			{
				AddChildren(Meta);
			}

			foreach (var tempnodes in Items)
			{
				if (tempnodes is TreeViewNode node)
				{
					var cbx = new CheckBox
					{
						Content = node.HeaderText,
						IsChecked = false,
						VerticalAlignment = VerticalAlignment.Center,
						ToolTip = node.HeaderText,
						Foreground = Brushes.Red
					};
					var custCheckBox = cbx;

					node.Header = custCheckBox;
				}
			}
		}

		/// <summary>
		/// Meta that needs expanding is expanded before Children is read. Children are added in
		/// source order while SkipSort is set, and by name otherwise.
		/// </summary>
		private void AddChildren(IMetaObject Meta)
		{
			if (Meta?.Children == null)
			{
				return;
			}

			var no = Meta as INeedsExpanding;
			if (no != null)
			{
				no.Expand();
			}

			var alResults = Meta.Children.Cast<IMetaObject>().ToList();
			if (SkipSort)
			{
				foreach (var o in alResults)
				{
					AddChild(o);
				}
			}
			else
			{
				foreach (var o in alResults.OrderBy(o => o.Name))
				{
					AddChild(o);
				}
			}

		}

		/// <summary>
		/// Walks Referenced by index so that each object pairs with its alias; the label is the
		/// alias when it is non-empty, otherwise the object's name.
		/// </summary>
		private void AddParentAndReferenced(IMetaObject Meta)
		{
			if (Meta?.Referenced == null)
			{
				return;
			}

			var neo = Meta as INeedsExpanding;
			if (neo != null)
			{
				neo.Expand();
			}

			for (var i = 0; i < Meta.Referenced.Count; i++)
			{
				var referenced = Meta.Referenced[i];
				var alias = Meta.Referenced.GetAlias(i);
				var label = string.IsNullOrEmpty(alias) ? referenced.Name : alias;

				AddReferenced(referenced, Meta, label);
			}
		}

		/// <summary>
		/// Adds each element as a field node, in source order or by name depending on SkipSort.
		/// </summary>
		private void AddElements(IMetaObject Meta)
		{
			if (Meta == null)
			{
				return;
			}
			var alResults = Meta.Elements.Cast<IMetaElement>().ToList();
			if (SkipSort)
			{
				foreach (var o in alResults)
				{
					AddElement(o);
				}
			}
			else
			{
				foreach (var o in alResults.OrderBy(o => o.Name))
				{
					AddElement(o);
				}

			}
		}
		private void AddElement(IMetaElement element)
		{
			var node = new ElementNode(element.Name, element, this);

			// Names containing "$" get the composite key component image.
			if (element.Name.Contains("$"))
			{
				node.ImageKey = CompositeKeyFieldComponentConstant;
			}

			Items.Add(node);
		}
		private void AddReferenced(IMetaObject referenced, IMetaObject Meta, string alias = null)
		{
			// A null alias falls back to the referenced object's name.
			Items.Add(new ReferencedObjectNode(alias ?? referenced.Name, Meta, referenced, this));
		}

		
		#endregion

		#region Shared Interface Implementation
		#region General Events

		/// <summary>
		/// Region nodes whose Meta is a ReportLayout get the top-level menu when the layout has no
		/// parent, and the region menu otherwise. Regions with other Meta get no menu, and every
		/// other node gets the field menu.
		/// </summary>
		protected override void ShowPopupMenu(System.Windows.Controls.TreeViewItem node)
		{
			var builder = new DataPrepTreeToolbarBuilderWPF();

			if(node.DataContext is ObjectNode childNode)
			{
				if (childNode.Meta is not ReportLayout layout){
				return;}
				if (layout.Parent == null)
				{
					ShowTopObjectMenu(layout, builder);
					return;
				}

				ShowObjectNodeMenu(layout, builder);
				return;
			}
			builder.BuildFieldNodeMenu().Show(this); 
		}

		#endregion

		#region TreeViewNode Methods
				
		/// <summary>
		/// Builds a fresh node of the same kind as the template, clears its items, makes it
		/// checkable with the given state, and appends it under parentNode, or at the root when
		/// parentNode is null.
		/// </summary>
		public override TreeViewNodeViewModel AddCheckboxNodeWithImage(TreeViewNodeViewModel node, bool isChecked, string ImageKey, TreeViewNodeViewModel parentNode, bool isChild,
			object tag = null)
		{
			var cbx = new CheckBox
			{
				Content = node.HeaderText,
				IsChecked = isChecked,
				Tag = tag,
				VerticalAlignment = VerticalAlignment.Center,
			};

			var image = GetNodeImage(node.ImageKey);

			var custCheckBox = new ImageControlBlock<CheckBox>(cbx, image).PanelWithCheckboxImageText;

			TreeViewNodeViewModel newNode = new TreeViewNodeViewModel(node.TreeView);

			// The first matching case wins, so the more specific node kinds are tested before
			// ObjectNode; a referenced copy gets no parent meta.
			switch (node)
			{
				case ChildObjectNode child:
				newNode = new ChildObjectNode(child.HeaderText, child.ParentMeta, child.Meta, child.TreeView);
					break;
				case ReferencedObjectNode referenced:
					newNode = new ReferencedObjectNode(referenced.HeaderText, null, referenced.Meta, referenced.TreeView);
					break;
				case ObjectNode objectNode:
					newNode = new ObjectNode(objectNode.HeaderText, objectNode.Meta, objectNode.TreeView);
					break;
				case ElementNode element:
					newNode = new ElementNode(element.HeaderText, element.Meta, element.TreeView);
					break;
			}

			if (!isChild)
			{
				newNode.Tag = tag;
			}
			else
			{
				newNode.Tag = tag;
			}
			newNode.TreeItems.Clear();
			newNode.IsCheckable = true;
			newNode.IsChecked = isChecked;
			if (parentNode != null)
			{
				parentNode.Add(newNode);
			}
			else
			{
				TreeItems.Add(newNode);
			}
			return newNode;
		}

		/// <summary>
		/// Builds base + Fx (for expressions) + suffix; for example Date, a non-expression field
		/// and Warning give DateWithWarning. Data types outside the five named ones throw.
		/// </summary>
		private static string GetImageKey(DataType dataType, bool isExpressionField = false, ErrorType errorType = ErrorType.None)
		{
			string fieldType = dataType switch
			{
				DataType.Integer => IntegerName,
				DataType.Real => RealName,
				DataType.String => StringName,
				DataType.Boolean => BooleanName,
				DataType.Date => DateName,
				_ => throw new ArgumentOutOfRangeException(nameof(dataType), dataType, null)
			};

			string expressionKey = isExpressionField ? ExpressionKeyAppend : string.Empty;

			return fieldType + expressionKey + GetErrorSuffix(errorType);
		}

		/// <summary>
		/// Maps the error level to its key suffix and throws for values outside the enum.
		/// </summary>
		private static string GetErrorSuffix(ErrorType errorType)
		{
			return errorType switch
			{
				ErrorType.None => string.Empty,
				ErrorType.Warning => WarnKeyAppend,
				ErrorType.Error => ErrorKeyAppend,
				_ => throw new ArgumentOutOfRangeException(nameof(errorType), errorType, null)
			};
		}



		/// <summary>
		/// Builds the same keys as the other GetImageKey overload with switch statements; it is
		/// used by the public GetImageKey.
		/// </summary>
		private static string GetFieldImageKey(Selmerel.Core.DataType dataType,
			bool isExpressionField = false,
			ErrorType errorType = ErrorType.None)
		{
			string fieldType;

			switch (dataType)
			{
				case Selmerel.Core.DataType.Integer:
					fieldType = IntegerName;
					break;

				case Selmerel.Core.DataType.Real:
					fieldType = RealName;
					break;

				case Selmerel.Core.DataType.String:
					fieldType = StringName;
					break;

				case Selmerel.Core.DataType.Boolean:
					fieldType = BooleanName;
					break;

				case Selmerel.Core.DataType.Date:
					fieldType = DateName;
					break;

				default:
					throw new ArgumentOutOfRangeException(nameof(dataType), dataType, null);
			}

			string expressionKey = isExpressionField ? ExpressionKeyAppend : string.Empty;

			return fieldType + expressionKey + GetFieldErrorSuffix(errorType);
		}

		/// <summary>
		/// Same mapping as GetErrorSuffix, written as a switch statement.
		/// </summary>
		private static string GetFieldErrorSuffix(ErrorType errorType)
		{
			string suffix;

			switch (errorType)
			{
				case ErrorType.None:
					suffix = string.Empty;
					break;

				case ErrorType.Warning:
					suffix = WarnKeyAppend;
					break;

				case ErrorType.Error:
					suffix = ErrorKeyAppend;
					break;

				default:
					throw new ArgumentOutOfRangeException(nameof(errorType), errorType, null);
			}

			return suffix;
		}

		#endregion
		#endregion
	}
}
