/*
 * A tree control that shows the operations of the REST API set held in ApiSet, which must be
 * assigned before the tree is built or changed. BuildTree fills the items through
 * ApiBrowserTreeBuilder. Dropping onto the tree ignores the dragged payload: it takes the
 * diagram's currently selected REST/OpenAPI item and adds it to ApiSet through AddToApiSet. If
 * that operation already exists, it is replaced after an optional yes/no prompt. Pressing or
 * moving the mouse with the left button down over an operation node starts a copy drag that
 * carries the node's RestOperation and its connection.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.ServerManager;
using Selmerel.Transfer.Rest;
using Selmerel.TransferFlowUI;
using Selmerel.UserInterface;
using Selmerel.WindowsControls;
using Selmerel.WindowsControlsWPF;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;


namespace Selmerel.QueryEditor
{
	public sealed class ApiBrowserTree : ApiBrowserTreeBase
	{
		/// <summary>
		/// Subscribed to MouseMove in the constructor, so it runs on every move. A drag starts only
		/// while the left button is held and the pointer is over a node.
		/// </summary>
		private void ApiTree_ItemDrag(object? sender, MouseEventArgs args)
		{
			if (args.LeftButton != MouseButtonState.Pressed)
				return;

			var node = GetNodeAt(args.GetPosition(this));

			if (node is null)
				return;

			PerformDragDrop(args);
		}

		public ApiBrowserTree()
		{
			AllowDrop = true;
			MouseMove += ApiTree_ItemDrag;
		}

		/// <summary>
		/// Overwritten by every AddToApiSet call. When an existing operation is replaced, true
		/// rebuilds the whole view and false only retags the selected node.
		/// </summary>
		public bool UpdateByNode { get; set; }

		public delegate void ApiSetModified();

		public event ApiSetModified ApiSetModifiedEvent;

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string ApiSetName { get; set; }
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RestApiSet ApiSet { get; set; }

		protected override void OnDragEnter(DragEventArgs drgevent) => base.OnDragEnter(drgevent);

		/// <summary>
		/// Allows a move only when the active diagram's first selected node holds REST/OpenAPI item
		/// data, the same check OnDrop makes before it adds anything.
		/// </summary>
		protected override void OnDragOver(DragEventArgs evt)
		{
			var dataItem = GetSelectedNodeControl()?.Item?.ItemData as DataflowItemDataRestOpenApi;

            evt.Effects = dataItem is null ? DragDropEffects.None : DragDropEffects.Move;

			base.OnDragOver(evt);
		}
		/// <summary>
		/// A blank resource or any failure other than a duplicate is shown in an error dialog and
		/// leaves ApiSet unchanged. A duplicate falls through to the replace path with the
		/// operation already populated. The operation is sized from the item's response count.
		/// </summary>
		public void AddToApiSet(DataflowItemDataRestOpenApi itemData, bool showUpdateCheck = true, bool updateNode = false)
		{
			UpdateByNode             = updateNode;

			var newRestPath           = new RestPath();
			var newOperationNode      = new RestOperation(itemData.RestApiResponses.Count);

			try
			{
				newRestPath.UrlTemplate = itemData.Resource;

				// Checked before populating, so a blank or whitespace resource stops the add
				// before any data is copied.
				ThrowIfCannotAdd(newRestPath.UrlTemplate);

				ApiBrowserTreeDragDropHelper.PopulateOperation(itemData, newOperationNode);

				ApiBrowserTreeDragDropHelper.PopulatePaginationFields(itemData, newOperationNode);

				ApiSet.AddNewOperation(newRestPath, newOperationNode);

				RaiseApiSetModified();

				RefreshView();
			}
			catch (DublicateNodeException)
			{
				// Reached when AddNewOperation reports the operation as already present, after the
				// operation has been fully populated, so the replacement carries the new data.
				UpdateNodeInApiSet(newOperationNode, newRestPath, showUpdateCheck);
			}
			catch (Exception ex)
			{
				InfoBoxWPF.ShowError(ex);
			}
		}

		private void ThrowIfCannotAdd(string urlTemplate)
		{
			if (string.IsNullOrWhiteSpace(urlTemplate))
				throw new Exception(Messages.ResourceMustBeSpecified.Text);
		}

		/// <summary>
		/// With showUpdateMsg false, the operation is replaced at once. Otherwise the user is
		/// asked, and Yes re-enters with false, so the question is asked only once. No leaves
		/// ApiSet untouched.
		/// </summary>
		private void UpdateNodeInApiSet(RestOperation newOperationNode, RestPath newRestPath, bool showUpdateMsg)
		{
			if (!showUpdateMsg)
			{
				UpdateOperationNode(newRestPath, newOperationNode);
				return;
			}

			var updateMsg = string.Format(Messages.RestOpAlreadyAdded.Text, newOperationNode.Method, newOperationNode.ResourcePath);

			if (InfoBoxWPF.ShowYesNo(updateMsg) == MessageBoxResult.Yes)
				UpdateNodeInApiSet(newOperationNode, newRestPath, false);
		}

		private void UpdateOperationNode(RestPath newRestPath, RestOperation newOperationNode)
		{
			// The same add as in AddToApiSet, but with the third argument set to true.
			ApiSet.AddNewOperation(newRestPath, newOperationNode, true);

			RaiseApiSetModified();

			// Drops made through OnDrop set UpdateByNode to true and rebuild the tree. Otherwise
			// only the selected node's Tag is swapped, and nothing is refreshed when no node is
			// selected.
			if (UpdateByNode)
				RefreshView();

			else if (SelectedNode is not null && !UpdateByNode)
				RefreshNode(newOperationNode);
		}

		private void RefreshNode(RestOperation newOperationNode)
		{
			// PerformDragDrop reads the RestOperation back from Tag, so later drags carry the new
			// operation.
			SelectedNode.Tag = newOperationNode;
		}

		private void RaiseApiSetModified() => ApiSetModifiedEvent?.Invoke();

		/// <summary>
		/// Yields the first selected element of the active diagram document as a BaseNodeControl.
		/// It yields null when the active document is not a diagram, nothing is selected, or the
		/// element is not a node control.
		/// </summary>
		public BaseNodeControl? GetSelectedNodeControl() =>

			IdeManager.Instance.SelectedDocument is DocumentWindowDiagramWpf docsDiagram
				? docsDiagram?.DiagramView
					?.Selection
					?.FirstOrDefault() as BaseNodeControl
				: null;

		protected override void OnDrop(DragEventArgs drgevent)
		{
			var nodeControl = GetSelectedNodeControl()?.Item?.ItemData as DataflowItemDataRestOpenApi;

			// Both flags are true: a duplicate prompts before replacing, and the whole tree is
			// rebuilt.
			if (nodeControl != null) 
				AddToApiSet(nodeControl, true, true);
		}
		protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e) => PerformDragDrop(e);
		private void PerformDragDrop(MouseEventArgs e)
		{
			// Only operation nodes carry a RestOperation in Tag, so clicks on path nodes or other
			// elements start no drag.
			var opNode = (e.Source as RestOperationNodeBase)?.Tag as RestOperation;

			if (opNode is null)
				return;

			// Constructing the drag data
			var dragData = new ApiBrowserTreeRestOperationDragData
            {
                ApiSharedConnection = ApiSet.ApiSharedConnection,

				InputText = opNode?.InputText,
				ResponseText = opNode.ResponseText,
				RestOperation = opNode,
				IsReadOnlyMode = false,
				InputContentType = opNode.InputContentType,
				OutputContentType = opNode.OutputContentType,
				Summary = opNode.Summary,
				GraphQLQuery = opNode.GraphQLQuery,
				InputRawContent = opNode.InputRawContent,
				InputRawContentType = opNode.InputRawContentType
            };

			// The call blocks until the drop completes or is cancelled.
			DragDrop.DoDragDrop((DependencyObject)e.OriginalSource, dragData, DragDropEffects.Copy);
		}
		protected override void BuildTree(string? keywordForSearch = null)
		{
			// Runs before the null check, so images are set even when there is no API set to show.
			ImageList = TreeImageManager.SetImages();

			try
			{
				if (ApiSet is null)
					return;

				Items.Clear();

				ApiSetName = ApiSet?.Title;

				// Must come before the builder is created, because the builder copies
				// ApiSet.BaseUrl into every node it creates.
				UpdateBasUrl();

				var builder = new ApiBrowserTreeBuilder(ApiSet!, keywordForSearch!);

				var nodes = builder.Build().Cast<TreeViewNode>()
									   .ToList();

				nodes.ForEach(AddNodeToTree);

				// With no search text, the tree collapses. With a keyword, everything expands so
				// that matches deep in the tree are visible.
				ExpandTree(keywordForSearch);
			}
			catch (Exception ex)
			{
				InfoBoxWPF.ShowError(ex);
			}
		}

		private void AddNodeToTree(TreeViewNode x)
		{
			Items.Add(x);
		}
		private void ExpandTree(string? keywordForSearch)
		{
			if (string.IsNullOrEmpty(keywordForSearch))
			{
				CollapseAll();
				return;
			}

            ExpandAll();
		}
		private void UpdateBasUrl()
		{
			var apiSharedConnection = JaldaLinContext.Client.ProjectController.GetApiSharedConnection(ApiSet?.ApiSharedConnection);
			// BaseUrl becomes null when no shared connection is found.
			ApiSet.BaseUrl = apiSharedConnection?.BaseUrl;
		}
		protected override void ShowPopupMenu(System.Windows.Controls.TreeViewItem? node)
		{
			if (node == null)
				return;

			// The item is expected to be a TreeViewNode; the cast throws for any other item type.
			var menu = GetPopupMenu((TreeViewNode)node);

			menu?.Show(this);
		}
		private PopupMenuBase GetPopupMenu(TreeViewNode node)
		{
			var ide = IdeManager.Instance;
			var builder = new ApiBrowserMenuBuilder();

			return builder.BuildPopupMenu(node);
		}
		/// <summary>
		/// Removes the node and walks upward so no empty parent is left. Example: path A has the
		/// single child B. RemoveNode(B) finds that A has one item and calls RemoveNode(A), and A,
		/// having no parent, is removed from Items. A parent that is not a TreeViewNode stops the
		/// walk with nothing removed.
		/// </summary>
		public void RemoveNode(TreeViewNode node)
		{
			TreeViewNode parentNode = null;
			if (node.Parent is TreeViewNode)
				parentNode = node.Parent as TreeViewNode;

			if (node.Parent is null || (parentNode is not null && parentNode.Items.Count > 1))
			{
				(parentNode?.Items ?? Items).Remove(node);
				return;
			}

			if (node.Parent is TreeViewNode)
				RemoveNode(node.Parent as TreeViewNode);
		}
	}
}
