/*
 * Turns drag-and-drop payloads into flow document actions and handles editing, selection,
 * deletion, clipboard, undo and keyboard navigation for the flow designer canvas. The payloads are
 * toolbox items, database tables and connections, files, folders, project and catalog items, and
 * REST operations. A drop passes through OnDragEnter, OnDragOver and DoDragDrop, which pick a
 * Process* handler by data format. Each handler computes a model-space point, builds an action
 * through CreateAction, and then either adds it to the FlowDocument or inserts it into an existing
 * node's path. Links the user draws become document maps or links, with optional AI automapping
 * behind a modal progress form, guarded by the _Suspend flag. Action editors open either as a
 * modal popup whose placement is kept in user-context defaults, or in place of the canvas content,
 * and the view is frozen while a popup is open.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.Dataprep;
using Selmerel.DataTransfer.AIFeatures.AiAgent.Nodes;
using Selmerel.DataTransfer.REST;
using Selmerel.Events;
using Selmerel.IDE;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.ServerManager;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Rest;
using Selmerel.Transfer.Workflow;
using Selmerel.TransferFlowUI;
using Selmerel.TransferControls.Utilities;
using Selmerel.WindowsControls;
using Northwoods.GoXam;
using Northwoods.GoXam.Model;
using FileDialogResult = System.Windows.Forms.DialogResult;
using Size = System.Windows.Size;
using Point = System.Windows.Point;
using Rect = System.Windows.Rect;
using WindowState = System.Windows.WindowState;
using ICommand = Selmerel.Core.ICommand;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using Selmerel.Transfer.UiSupport;

namespace Selmerel.TransferControls
{
	public abstract partial class DiagramViewFlowBaseWpf : DiagramViewBaseWPF, IHasDataModelDocument
	{
		private const int DragFudgeFactorY = 24;

		private const int DragFudgeFactorX = 6;

		private readonly Color backGroundColor;

		/// <summary>
		/// Menu rebuilt from scratch by BuildPopupMenu on every background right-click and then
		/// shown at the mouse.
		/// </summary>
		private PopupMenuBase PopupMenu;

		public bool ShowForm;

		/// <summary>
		/// Keys under which the popup editor's position, size and window state are kept in the
		/// client's user-context defaults. The size keys get the action template name appended, so
		/// each template remembers its own editor size.
		/// </summary>
		private const string _EditorLocationX = "EditorLocationX";
		private const string _EditorLocationY = "EditorLocationY";
		private const string _EditorSizeWidth = "EditorSizeWidth";
		private const string _EditorSizeHeight = "EditorSizeHeight";
		private const string _EditorState = "EditorState";

		private static readonly Brush _WatermarkBrush
			= new SolidColorBrush (Color.FromArgb(100, 
				Colors.CadetBlue.R, 
				Colors.CadetBlue.G, 
				Colors.CadetBlue.B));

		/// <summary>
		/// Tree node whose ports are currently highlighted during a drag. It is kept so that moving
		/// onto another node, or off every node, can unhighlight the previous one; UnhighlightNodes
		/// clears it visually at drop time.
		/// </summary>
		private IFlowDiagramTreeNode DraggedOverTreeNode { get; set; }

		/// <summary>
		/// True when a project is open and the selected document's file is part of it. Reading it
		/// when false also shows a validation box, so read it only where that message should
		/// appear.
		/// </summary>
		private bool IsProjectOpen
		{
			get
			{
				if (IdeManager.Instance.ProjectController?.CurrentProjectPath != null && IdeManager.Instance.SelectedDocument.FileName != null &&
				    (IdeManager.Instance.ProjectController?.FileExists(IdeManager.Instance.SelectedDocument.FileName) ?? true))
				    return true;

				InfoBoxWPF.ShowValidation(Messages.AProjectMustBeOpenToExecuteThisCommandAndDocumentShouldBePartOfTheProject.Text);
				return false;
			}
		}

		/// <summary>
		/// Wires the view's diagram events to the handlers below. LinkCreated goes through an async
		/// lambda so that the awaited OnFlowLinkCreated can run its background mapping. The view
		/// also gets a hover delay of 250, a translucent black shadow, and non-realtime dragging.
		/// </summary>
		protected DiagramViewFlowBaseWpf()
		{
			ObjectDoubleClicked += FlowDiagramViewBase_ObjectDoubleClicked;
			LinkCreated += async (sender, e) => await FlowDiagramViewBase_LinkCreated(sender, e);
			HoverDelay = 250;
			SelectionDeleting += FlowDiagramViewBase_SelectionDeleting;
			SelectionMoved += DiagramViewFlowBase_SelectionMoved;
			ShadowColor = new SolidColorBrush(Color.FromArgb(125,
				Colors.Black.R,
				Colors.Black.G,
				Colors.Black.B));
			ContextClickSingleSelection = false;
			ObjectHover += DiagramViewFlowBase_ObjectHover;
			BackgroundHover += DiagramViewFlowBase_BackgroundHover;
			DragsRealtime = false;
		}

		/// <summary>
		/// Applies only to drags that do not come from the diagram's own linking or dragging tools.
		/// For those, the current auto-scroll delay is stored in PrevAutoScrollDelay and replaced
		/// by AutoScrollTime, so edge scrolling reacts on the scroll interval rather than the usual
		/// delay. OnDragLeave and DoDragDrop put the stored value back.
		/// </summary>
		protected override void OnDragEnter(DragEventArgs e)
		{
			base.OnDragEnter(e);
			
			if (!(DiagramDocument is DiagramDocumentModelBase documentModel)) return;
			var diagram = documentModel.Diagram;
			if (diagram != null && diagram.CurrentTool != diagram.LinkingTool && diagram.CurrentTool != diagram.DraggingTool)
			{
				if (diagram?.Panel != null)
				{
					PrevAutoScrollDelay = diagram.Panel.AutoScrollDelay;

					diagram.Panel.AutoScrollDelay = diagram.Panel.AutoScrollTime;
				}
			}
		}
		
		/// <summary>
		/// Undoes OnDragEnter for the same external-drag case: it stops any running auto-scroll,
		/// restores the saved delay and resets FixedBounds to a NaN rectangle.
		/// </summary>
		protected override void OnDragLeave(DragEventArgs e)
		{
			base.OnDragLeave(e);
			
			if(!(DiagramDocument is DiagramDocumentModelBase documentModel)) return;
			var diagram = documentModel.Diagram;
			
			if (diagram != null && diagram.CurrentTool != diagram.LinkingTool && diagram.CurrentTool != diagram.DraggingTool)
			{
				diagram?.Panel?.StopAutoScroll();
				if (diagram?.Panel != null)
				{
					diagram.Panel.AutoScrollDelay = PrevAutoScrollDelay;
					diagram.Panel.FixedBounds = new Rect(double.NaN, double.NaN, double.NaN, double.NaN);
				}
			}
		}	
		
		/// <summary>
		/// First restores the scrolling state the same way OnDragLeave does, then dispatches on the
		/// payload format. The checks run in a fixed order and the first format present wins, so a
		/// payload carrying both a toolbox item and a file list is handled as a toolbox drop. An
		/// exception from any handler is shown in an error box instead of escaping the drop.
		/// </summary>
		protected override async Task DoDragDrop(EventArgs eventArgs)
		{
			if (DiagramDocument is DiagramDocumentModelBase documentModel)
			{
				var diagram = documentModel.Diagram;
			
				if (diagram != null &&
				    diagram.CurrentTool != diagram.LinkingTool &&
				    diagram.CurrentTool != diagram.DraggingTool)
					{
						diagram?.Panel?.StopAutoScroll();
					
						if (diagram?.Panel != null)
						{
							diagram.Panel.AutoScrollDelay = PrevAutoScrollDelay;
							diagram.Panel.FixedBounds = new Rect(double.NaN, double.NaN, double.NaN, double.NaN);
						}
					}
			}
			
			var dragEventArgs = eventArgs as DragEventArgs;
			var dataObject = dragEventArgs!.Data;

			if (dataObject == null)
				return;

			try
			{
				// Clears port highlighting left over from drag-over before any new action is
				// placed.
				UnhighlightNodes();
				
				if (dataObject.GetDataPresent(typeof(ToolboxType)))
				{
					ProcessToolboxDragDrop(dragEventArgs);
					return;
				}

				if (dataObject.GetDataPresent("Selmerel.Core.DatabaseTableInfoList", false))
				{
					ProcessTableInfoDragDrop(dragEventArgs);
					return;
				}
					
				if (dataObject.GetDataPresent("Selmerel.Core.DatabaseInfo", false))
				{
					ProcessDbInfoDragDrop(dragEventArgs);
					return;
				}
				
				if (dataObject.GetDataPresent(DataFormats.FileDrop))
				{
					await ProcessFileDragDrop(dragEventArgs);
					return;
				}
				
				if (dataObject.GetDataPresent(ProjectNodePacket.DragName))
				{
					await ProcessProjectDragAndDrop(dragEventArgs);
					return;
				}
				
				if (dataObject.GetDataPresent(typeof(ApiBrowserTreeRestOperationDragData)))
				{
					ProcessWebApiRestOperationDrop(dragEventArgs);
					return;
				}
				
				if (dataObject.GetDataPresent(typeof(SharedActionNode)))
				{
					ProcessDataSourceDragAndDrop(dragEventArgs);
					return;
				}
				
				if (dataObject.GetDataPresent(typeof(TreeNodeFileWPF)))
				{
					ProcessTreeNodeFileDragAndDrop(dragEventArgs);
					return;
				}

				if (dataObject.GetDataPresent(typeof(TreeNodeFolderWPF)))
				{
					ProcessTreeNodeFolderDragAndDrop(dragEventArgs);
					return;
				}
				
				if (dataObject.GetDataPresent(typeof(TreeNodeResourceCatalogArtifact)))
				{
					ProcessTreeNodeResourceCatalogArtifactDragAndDrop(dragEventArgs);
				}
			}
			catch (Exception ex)
			{
				InfoBoxWPF.ShowError(ex);
			}
		}

		/// <summary>
		/// A shared action node from a tree is dropped as a source action for its file, at the
		/// model-space drop point.
		/// </summary>
		private void ProcessDataSourceDragAndDrop(DragEventArgs dragEventArgs)
		{
			if (!(dragEventArgs.Data?.GetData(typeof(SharedActionNode)) is SharedActionNode actionNode)) return;
			var absoluteDropPoint = GetAbsoluteDropPoint(dragEventArgs);
			var path = actionNode.FilePath;
			DropFile(absoluteDropPoint, path, ActionType.Source);
		}

		/// <summary>
		/// A folder tree node becomes a file-system source for its full path.
		/// </summary>
		private void ProcessTreeNodeFolderDragAndDrop(DragEventArgs dragEventArgs)
		{
			var dataObject = dragEventArgs.Data;
			if (dataObject == null) return;

			var folder = dataObject.GetData(typeof(TreeNodeFolderWPF)) as TreeNodeFolderWPF;
			if (folder == null) return;
            
			var point = dragEventArgs.GetPosition(this);
			var dropFolder = folder.FullPath;						
			DropFolder(point, dropFolder);
		}

		/// <summary>
		/// A file tree node always drops as a source, whatever modifier keys are held; DropFile
		/// then chooses the action by file type.
		/// </summary>
		private void ProcessTreeNodeFileDragAndDrop(DragEventArgs dragEventArgs)
		{
			var dataObject = dragEventArgs.Data;
			if (dataObject == null) return;

			var file = dataObject.GetData(typeof(TreeNodeFileWPF)) as TreeNodeFileWPF;
			if (file == null) return;
            
			var point = dragEventArgs.GetPosition(this);
			var path = file.FullPath;
			var connectionInfo = file.Connection;
			DropFile(point, path, ActionType.Source);
		}

		/// <summary>
		/// Local providers need no shared connection, so an empty string comes back. Any other
		/// provider is wrapped in a cloud-connection SourceInformation named after the connection's
		/// SharedConnectionName, and the generation helper's string result is returned.
		/// </summary>
		private string GenerateSharedConnection(CloudConnection connectionInfo)
		{
			if (IsLocalConnection(connectionInfo.WebInfo.ProviderType))
				return string.Empty;

			var sharedConnectionName = connectionInfo.SharedConnectionName;

			var source = new Selmerel.DataContracts.SourceInformation
			{
				Name = sharedConnectionName,
				CloudConnection = connectionInfo,
				SourceType = Selmerel.DataContracts.SourceType.CloudConnection
			};

			return SharedSourceGenerationHelper.Generate(source);
		}

		private bool IsLocalConnection(FSProviderType provider) => provider == FSProviderType.Local;

		/// <summary>
		/// Catalog artifact tree nodes hand their artifact to DropArtifact at the model-space drop
		/// point; a payload of another type does nothing.
		/// </summary>
		private void ProcessTreeNodeResourceCatalogArtifactDragAndDrop(DragEventArgs dragEventArgs)
		{
			if (!(dragEventArgs.Data?.GetData(typeof(TreeNodeResourceCatalogArtifact)) is TreeNodeResourceCatalogArtifact artifactNode)) return;
			var absoluteDropPoint = GetAbsoluteDropPoint(dragEventArgs);
			var artifact = artifactNode.Artifact;
			DropArtifact(absoluteDropPoint, artifact);
		}

		/// <summary>
		/// Runs on every mouse move during a drag. For external drags it auto-scrolls toward the
		/// last mouse point, but returns at once, with Effects left as they are, when the diagram
		/// forbids scrolling. The effect is Copy only when DragDropAllowed accepts the payload and
		/// the component can insert objects. Toolbox and table payloads then also get port
		/// highlighting on the node under the cursor.
		/// </summary>
		protected override void OnDragOver(DragEventArgs evt)
		{
			if(DiagramDocument is DiagramDocumentModelBase documentModel)
			{
				var diagram = documentModel.Diagram;

				if(diagram != null &&
				   diagram.CurrentTool != diagram.LinkingTool &&
				   diagram.CurrentTool != diagram.DraggingTool)
				{
					if (!diagram.AllowScroll)
						return;

				    diagram?.Panel?.DoAutoScroll(diagram.LastMousePointInModel);
				}
			}

			if (DragDropAllowed(evt))
			{
				base.OnDragOver(evt);
				evt.Effects = DiagramViewComponent.CanInsertObjects() ? DragDropEffects.Copy : DragDropEffects.None;
				var dataObject = evt.Data;
				if (dataObject == null) return;

				if (dataObject.GetDataPresent(typeof(ToolboxType)))
				{
					ProcessToolboxDragOver(evt);
					return;
				}

				if (dataObject.GetDataPresent("Selmerel.Core.DatabaseTableInfoList", false))
				{
					ProcessTableInfoDragOver(evt);
				}
			}
			else
			{
				evt.Effects = DragDropEffects.None;
			}
		}

		/// <summary>
		/// Hit-tests the cursor, and a collection hit is reduced to its header node. When the hit
		/// node differs from the last one, the old highlight is removed first. The new node's port
		/// is lit only if FlowDocument.CanJoin allows joining at that node's object path, and
		/// leaving all nodes clears the highlight.
		/// </summary>
		private void ProcessTableInfoDragOver(DragEventArgs evt)
		{
			var pt = evt.GetPosition(this);
			var docPoint = GetDocumentPointF(pt.X, pt.Y);

			var goObject = PickObject(true, false, new Point(docPoint.X, docPoint.Y), true);

			var treeNode = (goObject as IFlowDiagramTreeNodeCollection)?.Header ??
			               goObject as IFlowDiagramTreeNode;

			if (treeNode != null)
			{
				if (treeNode != DraggedOverTreeNode)
				{
					DraggedOverTreeNode?.UnhighlightPorts();
					DraggedOverTreeNode = treeNode;
				}

				var eligibleForDrop = FlowDocument.CanJoin(((IFlowNode) treeNode.TopLevelObject).Item, treeNode.ObjectPath);

				if (eligibleForDrop)
					DraggedOverTreeNode.HighlightPort(this.GetView());
			}
			else
			{
				DraggedOverTreeNode?.UnhighlightPorts();
			}
		}

		/// <summary>
		/// Only template and function toolbox items highlight ports; other toolbox payloads, such
		/// as LLM templates, get no feedback here.
		/// </summary>
		private void ProcessToolboxDragOver(DragEventArgs dragEventArgs)
		{
			var dataObject = dragEventArgs.Data;

			if (dataObject == null) return;

			var item = dataObject.GetData(typeof(ToolboxType)) as ToolboxType;

			FlowToolBoxItemInfo objectInfo = null;

			if (item != null)
			{
				objectInfo = item.DataObject as FlowToolBoxItemInfo;
			}
			if (objectInfo == null) return;

			if (!(objectInfo is FlowToolBoxItemInfoTemplate) &&
			    !(objectInfo is FlowToolBoxItemInfoFunction))
			    return;

			var treeNode = GetMostClosestNodeForDrop(dragEventArgs);
			
			if (treeNode != null)
			{
				UpdateDraggedOverTreeNode(treeNode);
				if (CanInsertInNode(treeNode, objectInfo))
				{
					DraggedOverTreeNode.HighlightPort(this.GetView());
				}
			}
			else
			{
				DraggedOverTreeNode?.UnhighlightPorts();
			}

			// Unlike the table case, a collection hit is not reduced to its header here, so only a
			// direct tree node hit counts.
			IFlowDiagramTreeNode GetMostClosestNodeForDrop(DragEventArgs args)
			{
				var pt = args.GetPosition(this);
				var docPoint = GetDocumentPointF(pt.X, pt.Y);
				var goObject = PickObject(true, false, new Point(docPoint.X, docPoint.Y), true);
				return goObject as IFlowDiagramTreeNode;
			}

			void UpdateDraggedOverTreeNode(IFlowDiagramTreeNode node)
			{
				if (node != DraggedOverTreeNode)
				{
					DraggedOverTreeNode?.UnhighlightPorts();
					DraggedOverTreeNode = node;
				}
			}

			// Asks the document whether the toolbox item's action may go at that node's object
			// path, using the drop action the node reports for this view.
			bool CanInsertInNode(IFlowDiagramTreeNode node, FlowToolBoxItemInfo info)
			{
				var objectPath = node.Tree.GetObjectPath(node);
				var dropAction = node.GetDropAction(this.GetView());
				return FlowDocument.CanInsert(info.Action, objectPath, dropAction);
			}
		}

		/// <summary>
		/// Decides the drag-over effect. Table lists are refused when they hold more than one
		/// table, and database connections are always accepted. Project items are accepted when
		/// they are folders or a file type the document takes, and OS file lists when at least one
		/// file is accepted. Payloads of any other format are allowed here and sorted out at drop
		/// time.
		/// </summary>
		private bool DragDropAllowed(DragEventArgs evt)
		{
			var dataObject = evt.Data;

			if (dataObject == null) return false;

			if (dataObject.GetDataPresent("Selmerel.Core.DatabaseTableInfoList", false))
			{
				var list = (DatabaseTableInfoList)dataObject.GetData("Selmerel.Core.DatabaseTableInfoList");
				if (IsDraggingNodeComingFromSchemaNode(list))
					return false;
			}
			else if (dataObject.GetDataPresent("Selmerel.Core.DatabaseInfo", false))
			{
				return true;
			}
			else if (dataObject.GetDataPresent(ProjectNodePacket.DragName, false))
			{
				var packet = (ProjectNodePacket)dataObject.GetData(ProjectNodePacket.DragName);
				return packet.IsDirectory || DiagramDocument.FlowDocument.AcceptsFileDrop(packet.FileType);
			}
			else if(dataObject.GetDataPresent(DataFormats.FileDrop))
			{
				return IsFileDropAcceptable(evt);
			}

			return true;
		}

		/// <summary>
		/// Resolves each path first, then accepts the whole list if any one file is accepted.
		/// Unsupported files in a mixed list are refused one by one later, in DropFile, with a
		/// message.
		/// </summary>
		private bool IsFileDropAcceptable(DragEventArgs evt)
		{
			var dataObject = evt.Data;

			if (dataObject == null) return false;

			var files = (string[]) dataObject.GetData(DataFormats.FileDrop);
			var resolvedPaths = files.Select(ResolveLinkPath);
			return resolvedPaths.Any(path => DiagramDocument.FlowDocument.AcceptsFileDrop(path));
		}

		/// <summary>
		/// Both the drag-over check and the drop handler use this test, so only single-table lists
		/// ever produce an action.
		/// </summary>
		private static bool IsDraggingNodeComingFromSchemaNode(DatabaseTableInfoList list)
		{
			// means, dragging comes from schema browser, from root node
			return list.Count > 1;
		}

		/// <summary>
		/// A project packet carries one physical path. Folders go to the folder handler, and files
		/// reuse the file-drop path, including the cloud upload and the modifier-key handling.
		/// </summary>
		private async Task ProcessProjectDragAndDrop(DragEventArgs dragEventArgs)
		{
			if (dragEventArgs.Data is not {} dataObject) 
				return;

			var packet = (ProjectNodePacket)dataObject.GetData(ProjectNodePacket.DragName);

			if (packet.IsDirectory)
			{
				ProcessFolderDragDrop(dragEventArgs, new[] { packet.PhysicalPath });
            }
			else
			{
				await ProcessFileDragDrop(dragEventArgs, new[] {packet.PhysicalPath});
			}
		}

		/// <summary>
		/// Each folder after the first lands 20 units further right and down than the previous one,
		/// so three folders dropped at (100, 100) go to (100, 100), (120, 120) and (140, 140).
		/// </summary>
		private void ProcessFolderDragDrop(DragEventArgs dragEventArgs, string[] folders)
		{
			var point = GetAbsoluteDropPoint(dragEventArgs);

			foreach (var folder in folders)
			{
				DropFolder(point, folder);
				point = new Point(point.X + 20, point.Y + 20);
			}
		}

		/// <summary>
		/// Entry point for OS file drops; it does nothing unless the payload's FileDrop data is a
		/// string array.
		/// </summary>
		private async Task ProcessFileDragDrop(DragEventArgs dragEventArgs)
		{
			if (!(dragEventArgs.Data?.GetData(DataFormats.FileDrop) is string[] files))
				return;

			await ProcessFileDragDrop(dragEventArgs, files);
		}

		/// <summary>
		/// Works in two passes over the list. The first pass only rewrites paths and collects the
		/// files to upload, into the default upload directory combined with the document name;
		/// paths that are already cloud paths are kept as they are. The single batched upload is
		/// awaited before the second pass creates any action.
		/// </summary>
		private async Task ProcessFileDragDrop(DragEventArgs dragEventArgs, string[] files)
		{
			var point = GetAbsoluteDropPoint(dragEventArgs);

			// In a cloud deployment, local files are uploaded first
			// and the drop paths point to the uploaded copies.
			var ctx = JaldaLinContext.Client.ResourceCatalogContext;
			// Disposed when the method returns, after the upload and all drops are done.
			using var fileManager = new CloudFileManagerWithProgress(ctx,
				"Upload");

			// Empty outside a cloud deployment, where no file is uploaded and the paths stay as
			// dropped.
			var cloudPath = JaldaLinContext.IsCloudDeployment
				? FilePath.Combine(StandardCommandUpload.GetDefaultUploadDirectory(),
					DiagramDocument?.FlowDocument.Name)
				: string.Empty;
				
			var cloudFiles = new List<FSItem>();
			var filePaths = new List<string>();
			
			foreach (var file in files)
			{
				var filePath = file;
				
				if (JaldaLinContext.IsCloudDeployment && !CloudPath.IsCloudPath(file))
				{
					var filePathInCloud = FilePath.Combine(cloudPath, FilePath.GetFileName(filePath));
					cloudFiles.Add(new FSItem { FullName = filePath });
					filePath = filePathInCloud;
				}
				
				filePaths.Add(filePath);
			}
			
			if (cloudFiles.Count > 0)
				await fileManager.UploadAsync(cloudFiles, cloudPath);

			foreach (var filePath in filePaths)
			{
				// No modifier drops a source, Shift a destination and Alt a lookup. Any other
				// state, such as Ctrl alone, creates nothing for that file but still moves the
				// point on.
				if (dragEventArgs.NoKey())
				{
					DropFile(point, filePath, ActionType.Source);
				}
				else if (dragEventArgs.ShiftKey())
				{
					DropFile(point, filePath, ActionType.Destination);
				}
				else if (dragEventArgs.AltKey())
				{
					DropFile(point, filePath, ActionType.Lookup);
				}

				point = new Point(point.X + 20, point.Y + 20);
			}
		}

		/// <summary>
		/// Builds a delimited-file action. The template is DelimitedSource for sources, FileLookup
		/// for lookups and DelimitedDest for every other type. Lookups only record the path and the
		/// delimited file type, while sources and destinations get a layout built from reader
		/// options that point at the file. The item data casts expect the named template to produce
		/// the matching item data class.
		/// </summary>
		protected virtual FlowDocumentItemAction DropCsv(Point pt, string file, ActionType fileDropType)
		{
			string actionName = fileDropType switch
			{
				ActionType.Source => "DelimitedSource",
				ActionType.Lookup => "FileLookup",
				_ => "DelimitedDest"
			};

			var template = FlowTemplateLoader.Instance.Get(actionName);
			// The action name comes from the file name without its extension, passed through
			// MakeValidName.
			var name = Common.MakeValidName(FilePath.GetFileNameWithoutExtension(file));
			var action = CreateAction(pt, template, name);
			
			if (fileDropType == ActionType.Lookup)
			{
				var lookupItemData = (DataflowItemDataFileLookupMap)action.ItemData;
				lookupItemData.LookupFileType = LookupFileType.Delimited;
				lookupItemData.FilePath.SetPath(file);
			}
			else
			{
				var opt = new DelimitedReaderOptions();
				opt.FilePathResolved.SetPath(file);

				var layout = (DelimitedLayout)
					new DelimitedLayoutBuilder(opt).Build();

				layout.ReaderOptions.FilePathResolved.SetPath(file);

				if (fileDropType == ActionType.Source)
					((DataflowItemDataSourceDelimited) action.ItemData).Layout = layout;
				else
					((DataflowItemDataDestinationDelimited) action.ItemData).Layout = layout;
			}

			DiagramDocument.FlowDocument.AddAction(action);

			return action;
		}

		/// <summary>
		/// A dropped folder becomes a file-system source that lists it.
		/// </summary>
		private void DropFolder(Point pt, string folder)
		{
			var template = FlowTemplateLoader.Instance.Get("FileSystem");
			// Trailing slashes and backslashes are trimmed first so that the last folder segment
			// becomes the name; "C:\data\" gives "data".
			var action = CreateAction(pt, template, Common.MakeValidName(FilePath.GetFileName(folder.TrimEnd('\\', '/'))));
			((DataflowItemDataSourceFileSystem)action.ItemData).FilePath = folder;
			DiagramDocument.FlowDocument.AddAction(action);
		}

		/// <summary>
		/// Uses the same scheme as DropCsv for workbooks: ExcelSource, FileLookup or ExcelDest,
		/// chosen by drop type. Sources and destinations get a single-sheet layout built from the
		/// file with default reader options and the given context. The path is stored both on the
		/// layout and on the item data.
		/// </summary>
		protected virtual FlowDocumentItemAction DropExcel(Point pt, string file, IFlowContext context,
			ActionType fileDropType)
		{
			string actionName = fileDropType switch
			{
				ActionType.Source => "ExcelSource",
				ActionType.Lookup => "FileLookup",
				_ => "ExcelDest"
			};

			var template = FlowTemplateLoader.Instance.Get(actionName);

			var action = CreateAction(pt, template, Common.MakeValidName(FilePath.GetFileNameWithoutExtension(file)));

			if (fileDropType == ActionType.Lookup)
			{
				var lookupItemData = (DataflowItemDataFileLookupMap)action.ItemData;
				lookupItemData.LookupFileType = LookupFileType.Excel;
				lookupItemData.FilePath.SetPath(file);
			}
			else
			{
				var layout = (ExcelLayout)
					new ExcelSingleSheetLayoutBuilder(file, new ExcelReaderOptions(), context).Build();

				layout.ReaderOptions.FilePathResolved.SetPath(file);
				if (fileDropType == ActionType.Source)
				{
					var source = (DataflowItemDataSourceExcel)action.ItemData;
					source.Layout = layout;
					source.FilePath = file;
				}
				else
				{
					var dest = (DataflowItemDataDestinationExcel)action.ItemData;
					dest.Layout = layout;
					dest.FilePath = file;
				}
			}

			DiagramDocument.FlowDocument.AddAction(action);

			return action;
		}

		/// <summary>
		/// Central file dispatcher for file, tree, data-source and project drops. The link-resolved
		/// path must be accepted by the document; otherwise a message is shown and nothing is
		/// created. A path that FilePath.IsDirectoryExists reports as a directory becomes a folder
		/// source. Otherwise the file type picks the action: spreadsheets and CSV files use
		/// fileDropType to become a source, destination or lookup, while the other types ignore it,
		/// and unlisted types are skipped silently.
		/// </summary>
		private void DropFile(Point pt, string file, ActionType fileDropType)
		{
			var path = ResolveLinkPath(file);
			if (!DiagramDocument.FlowDocument.AcceptsFileDrop(path))
			{
				InfoBoxWPF.ShowMessage("This file type is not supported via Drag/Drop operation.");
				return;
			}

			// The directory test uses the path as dropped, while acceptance and type detection use
			// the resolved path.
			if (FilePath.IsDirectoryExists(file, JaldaLinContext.Client.ResourceCatalogContext))
			{
				DropFolder(pt, file);
				return;
			}

			var fileType = path.GetFileType();

			switch (fileType)
			{
				case FileType.Excel:
				case FileType.ExcelXml:
				case FileType.Xlsm:
				case FileType.Xlsb:
					// No flow context is passed, so the Excel layout builder receives null.
					DropExcel(pt, path, null, fileDropType);
					return;
				case FileType.Csv:
					DropCsv(pt, path, fileDropType);
					return;
				case FileType.Df:
					DropDataflow(pt, path);
					return;
				case FileType.Workflow2:
				case FileType.Wf:
					DropWorkflow(pt, path);
					break;
				case FileType.AiFlowDesigner:
				case FileType.AiAgent:
					DropAiFlow(pt, path);
					break;
				case FileType.Job:
					DropTransfer(pt, path);
					break;
				case FileType.Sf:
					DropSubflow(pt, path);
					break;
				case FileType.UDR:
					DropReportModel(pt, path);
					break;
				case FileType.Dp:
					DropDataprep(pt, path);
					break;
				case FileType.DataflowAction:
					DropFileSharedAction(pt, path);
					break;
			}
		}

		/// <summary>
		/// Catalog artifacts are typed and checked by their local FilePath but dropped by their
		/// resource-catalog path, so the created action refers to the catalog item. An empty
		/// catalog path, or a type the document refuses, drops nothing. API-client artifacts pass
		/// the whole artifact on, and spreadsheet, CSV and job artifacts are not handled here.
		/// </summary>
		private void DropArtifact(Point pt, ResourceCatalogArtifact artifact)
		{
			if (artifact == null)
				return;

			var path = artifact.FilePath.Path;
			var artifactPath = CloudPath.MakeResourceCatalogPath(artifact.ArtifactPath);

			if (string.IsNullOrEmpty(artifactPath))
				return;
			
			if (!DiagramDocument.FlowDocument.AcceptsFileDrop(path))
				return;

			var fileType = path.GetFileType();

			switch (fileType)
			{
				case FileType.Df:
					DropDataflow(pt, artifactPath);
					break;
				case FileType.Workflow2:
				case FileType.Wf:
					DropWorkflow(pt, artifactPath);
					break;
				case FileType.Sf:
					DropSubflow(pt, artifactPath);
					break;
				case FileType.UDR:
					DropReportModel(pt, artifactPath);
					break;
				case FileType.Dp:
					DropDataprep(pt, artifactPath);
					break;
				case FileType.DataflowAction:
					DropFileSharedAction(pt, artifactPath);
					break;
				case FileType.ArtifactApiClient:
					DropApiClient(pt, artifact);
					break;
				case FileType.AiAgent:
					DropAiFlow(pt, artifactPath);
					break;
				case FileType.AiFlowDesigner:
					DropAiFlow(pt, artifactPath);
					break;
			}
		}

		/// <summary>
		/// Loads the shared action file and reuses its item data and first child action. The new
		/// action is named after the file and copies the child's shared properties. Its item data
		/// is renamed from the stored name to the new action name, and SharedItemPath ties it to
		/// the file. When ItemDataValid rejects the item data, a message is shown and null comes
		/// back without anything being added.
		/// </summary>
		protected virtual FlowDocumentItemAction DropFileSharedAction(Point pt, string path)
		{
			var sharedAction = (SharedAction) FlowDocument.Load(path, FileType.DataflowAction, null);

			var itemData = sharedAction.ItemData;

			if (!ItemDataValid(itemData))
			{
				InfoBoxWPF.ShowMessage(path + " does not contain a valid shared action.");
				return null;
			}

			var name = itemData.Name;
			var childAction = sharedAction.Actions[0];
			var template = FlowTemplateLoader.Instance.Get(itemData.GetTemplateName());
			var action = CreateAction(pt, template, MakeValidNameFromFilePath(path));
			
			action.SetSharedProperties(childAction);

			itemData.Rename(name, action.Name);
			action.SharedItemPath.SetPath(path);

			// The position comes from the drop point, while the size and expanded state are copied
			// from the shared child's bounds.
			action.NodeBounds = new NodeBoundsInfo
			{
				NormalBounds = new NodeBounds((float) pt.X, (float) pt.Y, childAction.NodeBounds.NormalBounds.Height, childAction.NodeBounds.NormalBounds.Width) { IsExpanded = childAction.NodeBounds.NormalBounds.IsExpanded }
			};
			// Added together with this view's Name and a true flag, whereas the file drops above
			// pass the action alone.
			DiagramDocument.FlowDocument.AddAction(action, Name, true);

			return action;
		}

		/// <summary>
		/// Override this to apply stricter checks; the base rule accepts any non-null item data.
		/// </summary>
		protected virtual bool ItemDataValid(IFlowItemData itemData) => itemData != null;

		/// <summary>
		/// Creates an OpenApiClient action at the drop point and a SharedRestApiConnection action
		/// at a fixed point, then lets ApiComponentsGenerator fill them in. A generation error is
		/// shown as a message, and the client action is returned to the caller either way.
		/// </summary>
		protected virtual FlowDocumentItemAction DropApiClient(Point pt, ResourceCatalogArtifact artifact)
		{
			if (artifact == null)
				return null;

			var restClientTemplate = FlowTemplateLoader.Instance.Get("OpenApiClient");
			var restClientAction = CreateAction(pt, restClientTemplate, restClientTemplate.Name);

			var restConnectionTemplate = FlowTemplateLoader.Instance.Get("SharedRestApiConnection");
			var restConnectionAction = CreateAction(new Point(13, 0), restConnectionTemplate, restConnectionTemplate.Name);

			try
			{
				StartApiClientGeneration(artifact, restClientAction, restConnectionAction);
			}
			catch(Exception e)
			{
				InfoBoxWPF.ShowError(e.Message);
			}

			return restClientAction;
		}

		/// <summary>
		/// The four generator steps run in order: the client, then the shared action, then display
		/// names, and finally adding the actions to the document. An exception in an earlier step
		/// skips the later ones, including the add.
		/// </summary>
		private void StartApiClientGeneration(ResourceCatalogArtifact artifact, FlowDocumentItemAction restClientAction, FlowDocumentItemAction restConnectionAction)
		{
			var apiClientGenerator = new ApiComponentsGenerator(DiagramDocument.FlowDocument, artifact, restClientAction, restConnectionAction);

			apiClientGenerator.GenerateApiClient();
            apiClientGenerator.GenerateSharedAction();
            apiClientGenerator.UpdateDisplayNames();
            apiClientGenerator.AddActionsToDocument();
		}

		/// <summary>
		/// Creates a Subflow action that points at the dropped subflow file through
		/// SubflowFilePath.
		/// </summary>
		protected virtual FlowDocumentItemAction DropSubflow(Point pt, string path)
		{
			var template = FlowTemplateLoader.Instance.Get("Subflow");

			var subflowItemData = CreateAction(pt, template, MakeValidNameFromFilePath(path));
			((DataflowItemDataSubflow) subflowItemData.ItemData).SubflowFilePath.SetPath(path);

			DiagramDocument.FlowDocument.AddAction(subflowItemData);

			return subflowItemData;
		}

		/// <summary>
		/// The ReportMining action gets the definition path and loads its layout first. Then the
		/// report document is loaded, and its sample file path becomes the action's input file. If
		/// that load fails, an error box is shown, but the action is still added without a sample
		/// path.
		/// </summary>
		protected virtual FlowDocumentItemAction DropReportModel(Point pt, string path)
		{
			var template = FlowTemplateLoader.Instance.Get("ReportMining");

			var udItemData = CreateAction(pt, template, MakeValidNameFromFilePath(path));

			var data = (DataflowItemDataUd) udItemData.ItemData;

			data.ReportMiningDefinitionFilePath = new SharedResourceFilePath(path);
			data.LoadLayout();

			try
			{
				var udDocument = UdDocument.Load(path, JaldaLinContext.Client.ProjectController?.GetArchive() as IProjectContext);
				data.FilePath = udDocument.SampleFilePath.UncPath;
			}
			catch (Exception ex)
			{
				InfoBoxWPF.ShowError(this, ex);
			}

			DiagramDocument.FlowDocument.AddAction(udItemData);

			return udItemData;
		}

		/// <summary>
		/// Creates a Dataprep action, sets its file path, and loads its layout before the action is
		/// added.
		/// </summary>
		protected virtual FlowDocumentItemAction DropDataprep(Point pt, string path)
		{
			var template = FlowTemplateLoader.Instance.Get("Dataprep");

			var dpItemData = CreateAction(pt, template, MakeValidNameFromFilePath(path));

			var data = (DataflowItemDataDataprep) dpItemData.ItemData;
			data.FilePath = path;
			data.LoadLayout();

			DiagramDocument.FlowDocument.AddAction(dpItemData);
            
			return dpItemData;
		}

		/// <summary>
		/// Shared by every drop that runs another file. The template decides the item data class:
		/// workflow job starters and the AI dataflow and workflow runners get both FilePath and
		/// JobFilePath set to the file. Any other item data class gets no path, but the action is
		/// still added.
		/// </summary>
		private void DropRunJob(Point pt, string filePath, string templateName)
		{
			var template = FlowTemplateLoader.Instance.Get(templateName);
			var templateInfo = CreateAction(pt, template, MakeValidNameFromFilePath(filePath));

			if (templateInfo.ItemData is WorkflowItemDataStartJobBase job)
			{
				job.FilePath = filePath;
				job.JobFilePath.SetPath(filePath);	
			}
			else if (templateInfo.ItemData is AiFlowItemDataRunDataflow aiDataflow)
			{
				aiDataflow.FilePath = filePath;
				aiDataflow.JobFilePath.SetPath(filePath);
			}
			else if (templateInfo.ItemData is AiFlowItemDataRunWorkflow aiWorkflow)
			{
				aiWorkflow.FilePath = filePath;
				aiWorkflow.JobFilePath.SetPath(filePath);
			}

			DiagramDocument.FlowDocument.AddAction(templateInfo);
		}
		
		/// <summary>
		/// The AiAgentCall template is expected to yield AiFlowItemDataAgentCall, and every other
		/// template passed here DataflowItemDataAiAgent. Both store the file in FilePath and
		/// AgentFilePath.
		/// </summary>
		private void DropAiFlow(Point pt, string filePath, string templateName)
		{
			var template = FlowTemplateLoader.Instance.Get(templateName);
			
			var templateInfo = CreateAction(pt, template, MakeValidNameFromFilePath(filePath));

			if (templateName == "AiAgentCall")
			{
				var agentCall = (AiFlowItemDataAgentCall)templateInfo.ItemData;
				agentCall.FilePath = filePath;
				agentCall.AgentFilePath.SetPath(filePath);
			}
			else
			{
				var dataflow = (DataflowItemDataAiAgent)templateInfo.ItemData;
				dataflow.FilePath = filePath;
				dataflow.AgentFilePath.SetPath(filePath);	
			}
			
			DiagramDocument.FlowDocument.AddAction(templateInfo);
		}
		

		/// <summary>
		/// For example "C:\jobs\Load Sales.df" yields a valid name built from "Load Sales".
		/// </summary>
		private static string MakeValidNameFromFilePath(string filePath)
		{
			return Common.MakeValidName(FilePath.GetFileNameWithoutExtension(filePath));
		}

		private void DropBatch(Point point, string path)
		{
			DropRunJob(point, path, "RunBatch");
		}

		private void DropTransfer(Point point, string path)
		{
			DropRunJob(point, path, "RunTransfer");
		}

		/// <summary>
		/// The template depends on the hosting document: RunWorkflow in a workflow document,
		/// AiRunWorkflow in an AI flow document, and RunWorkflow2 for any other document or when
		/// there is none.
		/// </summary>
		private void DropWorkflow(Point point, string path)
		{
			var actionName = DiagramDocument?.FlowDocument switch
			{
				WorkflowDocument => "RunWorkflow",
				AiFlowDocument => "AiRunWorkflow",
				_ => "RunWorkflow2"
			};
			
			DropRunJob(point, path, actionName);
		}

		/// <summary>
		/// Uses the same document-based choice as DropWorkflow, with RunDataflow, AiRunDataflow and
		/// RunDataflow2.
		/// </summary>
		private void DropDataflow(Point point, string path)
		{
			var actionName = DiagramDocument?.FlowDocument switch
			{
				WorkflowDocument => "RunDataflow",
				AiFlowDocument => "AiRunDataflow",
				_ => "RunDataflow2"
			};
			
			DropRunJob(point, path, actionName);
		}
		
		/// <summary>
		/// An AI flow document calls the agent through AiAgentCall; any other document embeds it
		/// with AiAgent.
		/// </summary>
		private void DropAiFlow(Point pt, string path)
		{
			var templateName = DiagramDocument?.FlowDocument switch 
			{
				AiFlowDocument => "AiAgentCall",
				_ => "AiAgent"
			};
			
			DropAiFlow(pt, path, templateName);
		}
		
		
		/// <summary>
		/// Blank paths come back unchanged; otherwise the extension is read, and any error is shown
		/// and turns the result into an empty string.
		/// </summary>
		private string ResolveLinkPath(string path)
		{
			try
			{
				if (string.IsNullOrWhiteSpace(path)) return path;

				string extension = FilePath.GetExtension(path).ToLower();
				
				if (extension != ".lnk") return path;
				
				return path;
			}
			catch(Exception e)
			{
				InfoBoxWPF.ShowError(e);
				return string.Empty;
			}
		}
		/// <summary>
		/// Turns one dropped table into a source, destination or lookup; empty lists and
		/// multi-table lists are ignored. Shift is tested first, so Shift+Alt gives a destination.
		/// Alt alone gives a lookup, Ctrl without Shift or Alt creates nothing, and no modifier
		/// gives a source. Only CPException is caught here; other exceptions reach DoDragDrop's
		/// handler.
		/// </summary>
		protected virtual void ProcessTableInfoDragDrop(DragEventArgs dragEventArgs)
		{
			var dataObject = dragEventArgs.Data;

			if (dataObject == null) return;

			var list = (DatabaseTableInfoList)dataObject.GetData("Selmerel.Core.DatabaseTableInfoList");

			if (list.Count == 0) return;

			if (IsDraggingNodeComingFromSchemaNode(list)) return;

			var point = GetAbsoluteDropPoint(dragEventArgs);

			try
			{
				if (dragEventArgs.ShiftKey())
				{
					DropDestination(point, list);
				}
				else if (dragEventArgs.AltKey())
				{
					DropLookup(point, list);
				}
				else if (!dragEventArgs.ControlKey())
				{
					DropSource(point, list);
				}
			}
			catch (CPException ex)
			{
				InfoBoxWPF.ShowError(this, ex);
			}

			return;
		}

		/// <summary>
		/// The connection name falls back from database to server to "DbConnection"; for example,
		/// an empty database on server "db01" gives "db01". Nothing is created when the current
		/// designer does not allow the SharedConnection template.
		/// </summary>
		private void ProcessDbInfoDragDrop(DragEventArgs dragEventArgs)
		{
			var dataObject = dragEventArgs.Data;
			if (dataObject == null) return;

			var point = GetAbsoluteDropPoint(dragEventArgs);
			var dbInfo = (DatabaseInfo) dataObject.GetData("Selmerel.Core.DatabaseInfo");
			var connectionTemplate = FlowTemplateLoader.Instance.Get("SharedConnection");

			if (!FlowDocument.IsTemplateAllowedInDesigner(connectionTemplate))
			{
				return;
			}

			var name = string.IsNullOrWhiteSpace(dbInfo.Database) ? dbInfo.Server : dbInfo.Database;
			name = string.IsNullOrWhiteSpace(name) ? "DbConnection" : name;
			var newAction = CreateAction(point, connectionTemplate, Common.MakeValidName(name));
			((DataflowItemDataSharedConnection) newAction.ItemData).DbInfo = dbInfo;
			DiagramDocument.FlowDocument.AddAction(newAction);
		}

		/// <summary>
		/// Only the first table in the list is used. The template's item data is replaced by a new
		/// DbLookupMap holding the table, the connection and a lookup meta object built from the
		/// provider's table schema. The item data takes its name from that meta object.
		/// </summary>
		private void DropLookup(Point pt, DatabaseTableInfoList tableList)
		{
			var tableInfo = tableList[0];
			var lookupTemplate = FlowTemplateLoader.Instance.Get("DBLookup");
			if (!DiagramDocument.FlowDocument.IsTemplateAllowedInDesigner(lookupTemplate))
				return;

			var lookup = CreateAction(pt, lookupTemplate, Common.MakeValidName(tableInfo.Name));
			var lookupItemData = new DataflowItemDataDbLookupMap { TableInfo = tableInfo, DbInfo = tableList.DbInfo };
			var lookupTable = tableList.DbInfo.GetProvider().GetTableSchema(tableInfo, tableList.DbInfo);
			var lookupMetaObject = new LookupMetaObject(lookupItemData, lookupTable, lookup.Name);

			lookupItemData.Name = lookupMetaObject.Name;
			lookupItemData.LookupMeta = lookupMetaObject;
			lookup.ItemData = lookupItemData;

			DiagramDocument.FlowDocument.AddAction(lookup, true);
		}

		/// <summary>
		/// Builds a DatabaseSource for the first table and joins it to the node under the drop
		/// point when the document allows it.
		/// </summary>
		protected virtual void DropSource(Point pt, DatabaseTableInfoList tableList)
		{
			var action = this.BuildSourceOrDestAction(pt, tableList, "DatabaseSource", true);
			this.AddOrJoinDatabaseAction(pt, action);
		}

		/// <summary>
		/// pt is a model point, so it is turned back into view coordinates for hit-testing. If a
		/// tree node is hit and the document allows joining the action there, the action is
		/// inserted after that node's path; otherwise it is added on its own. The insert is waited
		/// on synchronously on the calling thread.
		/// </summary>
		private void AddOrJoinDatabaseAction(Point pt, FlowDocumentItemAction action)
		{
			var viewPt = ((DiagramControl) DiagramViewComponent).myDiagram.Panel.TransformModelToView(pt);

			var goObject = PickObject(true, false, new Point(viewPt.X, viewPt.Y), true);
			var treeNode = (goObject as IFlowDiagramTreeNodeCollection)?.Header ??
			               goObject as IFlowDiagramTreeNode;
			var objectPath = new ObjectPath(treeNode?.Tree?.GetObjectPath(treeNode));

			if (treeNode != null && FlowDocument.CanJoin(action, objectPath))
			{
				FlowDocument.InsertAction(action, objectPath.ToString(), DropAction.InsertAfter).Wait();
			}
			else
			{
				FlowDocument.AddAction(action);
			}
		}

		/// <summary>
		/// Creates the action from the named template and a record layout for the list's first
		/// table. Reader and writer options both receive that table's name and schema, and
		/// new-table creation is turned off. Source templates are expected to yield
		/// DataflowItemDataSourceDatabase, and destination item data of a class other than the two
		/// handled below keeps the layout unset.
		/// </summary>
		private FlowDocumentItemAction BuildSourceOrDestAction(Point pt, DatabaseTableInfoList tableList,
			string templateName, bool isSource)
		{
			var template = FlowTemplateLoader.Instance.Get(templateName);
			var action = CreateAction(pt, template,
				Common.MakeValidName(tableList[0].Name));

			var layout = (DbLayout) new DbLayoutBuilder(tableList.DbInfo, tableList[0])
				.BuildRecordLayout(IsSource: isSource);

			// These chained assignments give the table name to both reader and writer options, and
			// the next line does the same for the schema.
			layout.ReaderOptions.TableName = layout.WriterOptions.TableInfo.Name = tableList[0].Name;
			layout.ReaderOptions.DbInfo.TableSchema = layout.WriterOptions.TableInfo.Schema = tableList[0].Schema;
			layout.WriterOptions.CreateNewTable = false;

			if (isSource)
			{
				((DataflowItemDataSourceDatabase) action.ItemData).Layout = layout;
			}
			else
			{
				switch (action.ItemData)
				{
					case DataflowItemDataWriteStrategyDb dataflowItemDataWriteStrategyDb:
						dataflowItemDataWriteStrategyDb.Layout = layout;
						dataflowItemDataWriteStrategyDb.DbInfo = tableList.DbInfo;
						// When the connection exists, the same new TableInfo is stored on both the
						// item data and the connection object.
						if (dataflowItemDataWriteStrategyDb.DbInfo != null)
							dataflowItemDataWriteStrategyDb.TableInfo = dataflowItemDataWriteStrategyDb.DbInfo.TableInfo
								= new TableInfo(tableList[0]);
						break;

					case DataflowItemDataDestinationDatabase dfIdd:
						dfIdd.Layout = layout;
						dfIdd.DbWriterOptions.DbInfo = tableList.DbInfo;
						dfIdd.DbWriterOptions.TableInfo = new TableInfo(tableList[0]);
						break;
				}
			}

			return action;
		}

		/// <summary>
		/// Destination drops set the dragged connection to not create new tables, then pick a
		/// template. For an ADM connection, the first table's meta object must be a database entity
		/// and every table must have a known entity type; if either check fails, nothing is
		/// created. SCD entities then use SCD, data-vault types use DvLoad, and any other type uses
		/// FactLoad. Other providers always use DatabaseDest.
		/// </summary>
		private void DropDestination(Point pt, DatabaseTableInfoList tableList)
		{
			FlowDocumentItemAction action = null;
			var dbInfo = tableList.DbInfo;
			if (dbInfo == null) return;

			// This changes the DbInfo object carried by the dragged list itself.
			dbInfo.CreateNewTable = false;

			if (dbInfo.DataProvider == DataProviderType.Adm)
			{
				var metaObject =
					((ISupportsInternalDataModel) dbInfo.GetProvider()).GetModel(dbInfo).MetaObjects[tableList[0].Name];

				var allDataModels = tableList.All(table => table.DataModelEntityType != DataModelEntityType.Unknown);

				if (metaObject is IDbMetaObject entity && allDataModels)
				{
					var entityType = entity.EntityType;
					
					var templateName = entityType == DataModelEntityType.Scd
						? "SCD"
						: "FactLoad";

					// Checked after the SCD test, so any type in the data-vault list gets DvLoad
					// whatever the first choice was.
					if (DataModelItemDataEntityTable.GetDataVaultEntityTypes().Contains(entityType))
						templateName = "DvLoad";

					action = this.BuildSourceOrDestAction(pt, tableList, templateName, false);

					if (action.ItemData is DataflowItemDataDvLoad dfIdd)
						dfIdd.EntityType = entityType;
				}
			}
			else
			{
				action = this.BuildSourceOrDestAction(pt, tableList, "DatabaseDest", false);
			}

			if (action != null)
			{
				this.AddOrJoinDatabaseAction(pt, action);
			}
		}

		/// <summary>
		/// Dispatches on the toolbox item's payload class; payloads other than templates, functions
		/// and LLM templates are ignored.
		/// </summary>
		private void ProcessToolboxDragDrop(DragEventArgs dragEventArgs)
		{
			var dataObject = dragEventArgs.Data;

			if (dataObject == null) return;

			var info = (ToolboxType)dataObject.GetData(typeof(ToolboxType));
			switch (info.DataObject)
			{
				case FlowToolBoxItemInfoTemplate _:
					ProcessTemplateDragAndDrop(dragEventArgs);
					break;
				case FlowToolBoxItemInfoFunction _:
					ProcessFunctionDragDrop(dragEventArgs);
					break;
				case FlowToolBoxWPF.FlowToolBoxItemInfoLlmTemplate _:
					ProcessLlmTemplateDragDrop(dragEventArgs);
					break;
			}
		}

		/// <summary>
		/// Creates the action from the dropped template. Date and time dimension tables may exist
		/// only once per document: if one with the same template already exists, a message names
		/// the template and the drop stops. Otherwise the new table gets the fixed DimDate1 or
		/// DimTime1 name. CreateAction has already counted usage and raised its event before this
		/// check runs.
		/// </summary>
		private void ProcessTemplateDragAndDrop(DragEventArgs dragEventArgs)
		{
			var dataObject = dragEventArgs.Data;
			if (dataObject == null) return;

			var info = ((ToolboxType)dataObject.GetData(typeof(ToolboxType)))
				.DataObject as FlowToolBoxItemInfoTemplate;
			var template = info.Template;

			var pt = GetAbsoluteDropPoint(dragEventArgs);

			var itemAction = CreateAction(pt, template);

			if (template is DataModelTemplateTableDateDimension or DataModelTemplateTableTimeDimension)
			{
				var isAlreadyAvailable = DiagramDocument.FlowDocument.Actions
					.Any(action => action.ActionTemplate == itemAction.ActionTemplate);

				if (isAlreadyAvailable)
				{
					InfoBoxWPF.Show(
						string.Format(Messages.NotmorethanoneallowedinaDataModel.Text,
							itemAction.ActionTemplate.Description));
					return;
				}
				
				itemAction.Name = template is DataModelTemplateTableDateDimension
					? Strings.DimDate1
					: Strings.DimTime1;
			}
			
			DragDropAddOrInsertAction(pt, itemAction);
		}

		private void UnhighlightNodes()
		{
			DraggedOverTreeNode?.UnhighlightPorts();
		}

		/// <summary>
		/// LLM templates always use the LLMGenerate action template. The dropped prompt template
		/// names the action and is set on its item data before placement.
		/// </summary>
		private void ProcessLlmTemplateDragDrop(DragEventArgs dragEventArgs)
		{
			var dataObject = dragEventArgs.Data;
			if (dataObject == null)
				return;

			var toolboxType = (ToolboxType) dataObject.GetData(typeof(ToolboxType));
			var info = (FlowToolBoxWPF.FlowToolBoxItemInfoLlmTemplate) toolboxType.DataObject;

			var template = FlowTemplateLoader.Instance.Get("LLMGenerate");

			var pt = GetAbsoluteDropPoint(dragEventArgs);
			var llmAction = CreateAction(pt, template, info.Template.Name);
			
			((DataflowItemDataLlmGeneration)llmAction.ItemData).SetTemplate(info.Template);
			DragDropAddOrInsertAction(pt, llmAction);
		}

		/// <summary>
		/// A function becomes a Function action named after the function, and its item data holds
		/// the function's display text.
		/// </summary>
		private void ProcessFunctionDragDrop(DragEventArgs dragEventArgs)
		{
			if (dragEventArgs.Data == null) return;

			var info = (ToolboxType)dragEventArgs.Data.GetData(typeof(ToolboxType));
			var function = ((FlowToolBoxItemInfoFunction)info.DataObject).Function;

			var pt = GetAbsoluteDropPoint(dragEventArgs);

			var template = FlowTemplateLoader.Instance.Get("Function");

			var functionAction = CreateAction(pt, template, function.Name);
			((DataflowItemDataFunctionMap)functionAction.ItemData).Function = function.Display;

			DragDropAddOrInsertAction(pt, functionAction);
		}

		/// <summary>
		/// Splices the action into an existing path when it is dropped on a tree node and
		/// IsEligibleForInsert accepts it; the insert uses the node's object path and drop action
		/// and is waited on. Otherwise the action is added on a thread-pool task that is not
		/// awaited, so the call returns before the action exists. FlowDocument and Name are read
		/// into locals first because Name is a WPF property that can only be read on the UI thread.
		/// </summary>
		private void DragDropAddOrInsertAction(Point pt, FlowDocumentItemAction action)
		{
			var viewPt = ((DiagramControl) DiagramViewComponent).myDiagram.Panel.TransformModelToView(pt);

			var goObject = PickObject(true, false, new Point(viewPt.X, viewPt.Y), true);
			var treeNode = (goObject as IFlowDiagramTreeNodeCollection)?.Header ??
			               goObject as IFlowDiagramTreeNode;

			if (treeNode != null && IsEligibleForInsert(action))
			{
				var tree = treeNode?.Tree;
				// A hit node without a tree adds nothing at all: the method returns before either
				// branch runs.
				if (tree == null) return;

				FlowDocument.InsertAction(action, tree.GetObjectPath(treeNode), treeNode.GetDropAction(this.GetView()), Name).Wait();
			}
			else
			{
				var flowDocument = FlowDocument;
				var name = Name;
				Task.Run(() => flowDocument?.AddAction(action, name, false));
			}
		}

		/// <summary>
		/// Takes the cursor position relative to this control and converts it from view to model
		/// coordinates, so that scrolling or zoom does not shift where the action lands.
		/// </summary>
		private Point GetAbsoluteDropPoint(DragEventArgs dragEventArgs)
		{
			var pt = dragEventArgs.GetPosition(this);
			return ((DiagramControl) DiagramViewComponent).myDiagram.Panel.TransformViewToModel(pt);
		}

		/// <summary>
		/// Only actions with both inbound and outbound meta, and whose item data does not opt out
		/// through ISupportsNoInsertion, can be placed in the middle of an existing path.
		/// </summary>
		private bool IsEligibleForInsert(FlowDocumentItemAction action)
		{
			var hasInboundMeta = action.InboundMeta != null;
			var hasOutboundMeta = action.OutboundMeta != null;
			var allowsInsert = !(action.ItemData is ISupportsNoInsertion);

			return hasInboundMeta && hasOutboundMeta && allowsInsert;
		}

		/// <summary>
		/// Common factory for every drop and double-click placement. It records toolbox usage for
		/// the template and uses the given name, or the document's next task name when name is
		/// null. It then sets the bounds at pt and raises ToolboxItemCreatedEvent. It does not add
		/// the action to the document; callers do that.
		/// </summary>
		private FlowDocumentItemAction CreateAction(Point pt, IFlowActionTemplate taskTemplate, string name = null)
		{
			UsageTracker.UpdateToolboxItemUsage(taskTemplate.Name);
			var action = name == null ? CreateNewAction(taskTemplate) : new FlowDocumentItemAction(taskTemplate, name);
            
			action.NodeBounds = action.GetBoundsInfo(pt.X, pt.Y, taskTemplate);

			RaiseItemDataCreatedEvent(taskTemplate);
			
			return action;
		}

		private static void RaiseItemDataCreatedEvent(IFlowActionTemplate taskTemplate)
		{
			var eventToSend = new ToolboxItemCreatedEvent(taskTemplate, nameof(DiagramViewFlowBaseWpf));
			JaldaLinContext.EventManager.RaiseEvent(eventToSend);
		}

		/// <summary>
		/// REST operations can be dropped only when a project controller exists and the selected
		/// document has a file name that the project contains; otherwise a validation warning is
		/// shown. The operation becomes an OpenApiClient action named from its summary and filled
		/// from the drag data.
		/// </summary>
		private void ProcessWebApiRestOperationDrop(DragEventArgs eventArgs)
		{
			if (eventArgs.Data == null)
				return;

			var ide = IdeManager.Instance;

			var projectController = ide.ProjectController;
			if (projectController == null)
				return;

			var isProjectOrScreenOpen = !string.IsNullOrEmpty(ide.SelectedDocument.FileName);
			if (!isProjectOrScreenOpen ||
			    !projectController.FileExists(ide.SelectedDocument.FileName))
			{
				InfoBoxWPF.ShowValidation(Messages.RestOperationDragWarning.Text);
				return;
			}
			
			var dragDataData = eventArgs.Data.GetData(typeof(ApiBrowserTreeRestOperationDragData));

			if (dragDataData is not ApiBrowserTreeRestOperationDragData dragData)
				return;

			var point = eventArgs.GetPosition(this);

			var template = FlowTemplateLoader.Instance.Get("OpenApiClient");

			var action = CreateAction(point, template, Common.MakeValidName(dragData.Summary));

			FillRestItemData((DataflowItemDataRestOpenApi)action.ItemData, dragData);
			
			FlowDocument.AddAction(action);
		}

		/// <summary>
		/// Copies the browsed operation into the item data, and the request layout also serves as
		/// the input layout. Pagination fields are set only when the operation has pagination info.
		/// Unsupported content types or methods only produce warnings, and the action is still
		/// built. BuildLayout runs last, after every field above is set.
		/// </summary>
		private void FillRestItemData(DataflowItemDataRestOpenApi itemData, ApiBrowserTreeRestOperationDragData dragData)
		{
			RestParameterPropertiesList BuildRestParameterPropertiesList()
			{
				// Keeps only path, query and form parameters; of parameters located in path,
				// header and query, the header one is dropped.
				var restParameterPropertiesList = dragData
					.RestOperation
					.RestParameterPropertiesList
					.Where(restParameterProperties =>
						restParameterProperties.ParameterType == RestParameterLocationType.Path ||
						restParameterProperties.ParameterType == RestParameterLocationType.Query ||
						restParameterProperties.ParameterType == RestParameterLocationType.Form);

				return new RestParameterPropertiesList(restParameterPropertiesList.ToList());
			}
			
			itemData.SharedConnectionName = dragData.ApiSharedConnection;
			// Sharing is on exactly when a shared connection name is present.
			itemData.SharingConnection = !string.IsNullOrEmpty(itemData.SharedConnectionName);
			itemData.RestMethod = dragData.Method;
			itemData.IsReadOnlyMode = false;

			if (dragData.RestOperation.PaginationInfo != null)
			{
				itemData.PaginationFields =
					Selmerel.DataTransfer.REST.PaginationFieldsBase.CreateInstance(dragData.RestOperation.PaginationInfo);
			}

			itemData.Summary = dragData.RestOperation.Summary;
			itemData.Resource = dragData.RestOperation.ResourcePath;
			itemData.RestApiResponses = dragData.RestOperation.Responses;
			itemData.RequestLayout =
				GetRequestLayout(dragData.RestOperation.RequestMeta);

			itemData.InputLayout = itemData.RequestLayout;
			itemData.ResponseHeaders = dragData.RestOperation.ResponseHeaders;
			itemData.NextPageHeader = dragData.RestOperation.NextPageHeader;
			itemData.InputText = dragData.InputText;
			itemData.ResponseText = dragData.ResponseText;

			itemData.InputContentType = dragData.InputContentType;
			itemData.GraphQLQuery = dragData.GraphQLQuery;
			itemData.InputRawContent = dragData.InputRawContent;
			itemData.InputRawContentType = dragData.InputRawContentType;
			itemData.OutputContentType = dragData.OutputContentType;
			itemData.RestParameters = BuildRestParameterPropertiesList();

			// Unsupported API
			ContentTypeUnSupportedCheck(itemData.InputContentType, dragData.RestOperation.Method);

			MethodTypeUnSupported(dragData.RestOperation.Method);
			itemData.BuildLayout(FlowDocument.GetDesignerContext());
		}

		/// <summary>
		/// Without request meta, the request layout is a placeholder record named Body.
		/// </summary>
		private BaseLayout GetRequestLayout(MetaObject meta)
		{
			if (meta != null)
				return new LayoutConverter().CreateRestLayout(meta);

			return new RecordLayout(RestApiLayoutHelper.CreateRestMetaPlaceHolder("Body"));
		}

		/// <summary>
		/// Enum.IsDefined with a string compares against RestMethod member names exactly and
		/// case-sensitively. A defined name returns quietly; anything else shows a warning with the
		/// method text.
		/// </summary>
		private void MethodTypeUnSupported(string method)
		{
			var unsupported = Enum.IsDefined(typeof(RestMethod), method);
			if (unsupported)
				return;
			
			var message = string.Format(Messages.UnsupportedMethodtype.Text,method);
			InfoBoxWPF.ShowWarning(message);
		}

		/// <summary>
		/// Warns when RestApiHelper reports the content type as unsupported for the method.
		/// </summary>
		private void ContentTypeUnSupportedCheck(string restContentType, string method)
		{
			var unsupported = RestApiHelper.IsContentUnsupported(restContentType, method);
			if (!unsupported)
				return;
			
			var message = string.Format(Messages.UnsupportedContentType.Text, restContentType);
			InfoBoxWPF.ShowWarning(message);
		}

		/// <summary>
		/// Cleared while an AI automapping runs in OnFlowLinkCreated and set back afterwards. A
		/// link drawn in the meantime is removed with a warning.
		/// </summary>
		public bool IsMappingAllowed { get; set; } = true;

		/// <summary>
		/// Turns on AI matching for new maps, subject to IsAiMappingAllowed.
		/// </summary>
		public bool AIMappingEnabled { get; set; }

		/// <summary>
		/// The getter gives null unless the flow document is a DataModelDocument; the setter
		/// replaces the flow document.
		/// </summary>
		public DataModelDocumentBase ModelDocument
		{
			get => FlowDocument as DataModelDocument;
			set => FlowDocument = value;
		}
		/// <summary>
		/// Copy and cut need at least one node selected, while delete also accepts links.
		/// </summary>
		private bool AnyActionSelected => Selection.OfType<IFlowNode>().Any();
		private bool AnyLinkOrActionSelected => Selection.Any(obj => obj is IFlowNode or IFlowLink);
		/// <summary>
		/// Auto-scroll delay saved by OnDragEnter and restored when the drag leaves or drops.
		/// </summary>
		private int PrevAutoScrollDelay { get; set; }

		/// <summary>
		/// Control that the background context menu is shown against; override it to use another
		/// control.
		/// </summary>
		public virtual System.Windows.Controls.Control ContextControl => this;

		/// <summary>
		/// Typed view of the base DiagramDocument; the getter casts, so the base value must
		/// implement IDiagramFlowDocument.
		/// </summary>
		public IDiagramFlowDocument DiagramDocument
		{
			get => (IDiagramFlowDocument) base.DiagramDocument;
			set => base.DiagramDocument = value;
		}

		/// <summary>
		/// The component is a DiagramControl, and the drop-point and hit-test code casts
		/// DiagramViewComponent back to that type.
		/// </summary>
		protected override IDiagramViewComponent CreateDiagramComponent()
		{
			return new DiagramControl(this);
		}

		public FlowDocument FlowDocument
		{
			get => DiagramDocument.FlowDocument;
			set => DiagramDocument.FlowDocument = value;
		}
		
		public DocumentMetaObject DocumentMetaObject
		{
			get => FlowDocument?.MapStartMeta;
		}

		/// <summary>
		/// Set by ObjectHover and cleared by BackgroundHover; it feeds CurrentlyHoveringFlowNode
		/// and IsRenaming.
		/// </summary>
		private IDiagramObject CurrentlyHoveringObject { get; set; }

		public BaseNodeControl CurrentlyHoveringFlowNode => CurrentlyHoveringObject?.TopLevelObject as
			BaseNodeControl;

		public bool IsHoveringOverFlowNode => CurrentlyHoveringFlowNode != null;
		/// <summary>
		/// Non-null exactly while a popup editor is open; its Closed handler clears it.
		/// </summary>
		protected ActionEditorFormWPF _EditorFormWPF;
		public bool CurrentlyEditingWPF => _EditorFormWPF != null;
		private FormSharedActionWPF _SharedEditorForm;
		/// <summary>
		/// The action most recently opened by ShowEditorByAction.
		/// </summary>
		protected FlowDocumentItemAction _CurrentlyEditingObject;
		public bool IsRenaming => CurrentlyHoveringFlowNode?.IsRenaming ?? false;

		/// <summary>
		/// Reentrancy guard for OnFlowLinkCreated. It stays set while one link is being turned into
		/// a map or link, so links drawn in the meantime are removed.
		/// </summary>
		protected bool _Suspend = false;

		/// <summary>
		/// Double-clicking a toolbox template or function places it at a free spot found by
		/// GetDocumentPoint, not at the cursor; other payload kinds are ignored.
		/// </summary>
		public void ProcessToolboxDoubleClick(ToolboxItem item)
		{
			switch (item.TypeInfo.DataObject)
			{
				case FlowToolBoxItemInfoTemplate _:
					PopUpProcessTemplateOnCanvas(item);
					break;
				case FlowToolBoxItemInfoFunction _:
					PopUpProcessFunctionOnCanvas(item);
					break;
			}
		}

		/// <summary>
		/// Treats the point as blocked when it lies no further right than the node's right edge
		/// plus 20 and no further down than its bottom edge plus 20; the left and top edges are not
		/// checked. For Right 300 and Bottom 150, (310, 160) is blocked and (330, 100) is not.
		/// </summary>
		private static bool IsCoordinatesLieOnItemAction(
			Point pointF, FlowDocumentItemAction itemAction)
		{
			var actionsBottom = (int)itemAction.NodeBounds.NormalBounds.Right + 20;
			var actionsLength = (int)itemAction.NodeBounds.NormalBounds.Bottom + 20;
			var xOnAxis = (int)pointF.X;
			var yOnAxis = (int)pointF.Y;

			return xOnAxis <= actionsBottom && yOnAxis <= actionsLength;
		}
         
		/// <summary>
		/// Walks view coordinates until the converted point is clear of every action. Each step
		/// moves down by the starting y plus 30 until y passes 430, then moves right by half the
		/// starting x plus 100 and returns to the starting y. From (450, 200), y goes to 430 and
		/// then 660, after which x becomes 775 and y goes back to 200.
		/// </summary>
		private Point SearchDocPoint(int xAxis, int yAxis, FlowDocumentItemAction[] flowDocumentItems)
		{
			var initialXAxis = xAxis;
			var initialYAxis = yAxis;
			var docPoint = GetViewToDocPoint(xAxis, yAxis);

			while (flowDocumentItems.Any(item => IsCoordinatesLieOnItemAction(docPoint, item)))
			{
				if (yAxis > 430)
				{
					xAxis += initialXAxis / 2 + 100;
					yAxis = initialYAxis;
				}
				else
				{
					yAxis += initialYAxis + 30;
				}
						
				docPoint = GetViewToDocPoint(xAxis, yAxis);
			}

			return docPoint;
		}
			
		/// <summary>
		/// The argument must be a FlowDocumentActionList. An empty document gets the start point
		/// directly; otherwise the search above runs.
		/// </summary>
		protected override Point GetDocumentPoint(object actionObj)
		{
			var flowDocumentItems = ((FlowDocumentActionList) actionObj).ToArray();
			if (flowDocumentItems.Length == 0)
			{
				return GetViewToDocPoint(450, 200);
			}

			return SearchDocPoint(450, 200, flowDocumentItems);
		}

		private IMetaFunction GetItemFunction(ToolboxItem item)
		{
			return ((FlowToolBoxItemInfoFunction) item.TypeInfo.DataObject).Function;
		}

		/// <summary>
		/// Builds a Function action the same way a function drop does.
		/// </summary>
		private FlowDocumentItemAction GetItemFunctionAction(Point pt, IMetaFunction function)
		{
			const string actionName = "Function";

			var template = FlowTemplateLoader.Instance.Get(actionName);

			var action = CreateAction(pt, template, function.Name);

			((DataflowItemDataFunctionMap) action.ItemData).Function = function.Display;

			return action;
		}

		private IFlowActionTemplate GetItemTaskTemplate(ToolboxItem item)
		{
			var template = ((FlowToolBoxItemInfoTemplate) item.TypeInfo.DataObject).Template;
			return template;
		}

		/// <summary>
		/// Applies the same duplicate check and fixed naming for date and time dimensions as
		/// template drops. In addition, data-model entity tables require an open project. A null
		/// result means nothing should be placed.
		/// </summary>
		private FlowDocumentItemAction GetItemTemplateAction(Point pt, IFlowActionTemplate taskTemplate)
		{
			var itemAction = CreateAction(pt, taskTemplate);

			if (itemAction.ItemData is DataModelItemDataEntityTable && !IsProjectOpen)
				return null;

			if (taskTemplate is DataModelTemplateTableDateDimension or DataModelTemplateTableTimeDimension)
			{
				var isAlreadyAvailable = DiagramDocument.FlowDocument.Actions
					.Any(action => action.ActionTemplate == itemAction.ActionTemplate);

				if (isAlreadyAvailable)
				{
					InfoBoxWPF.Show(
						string.Format(Messages.NotmorethanoneallowedinaDataModel.Text,
							itemAction.ActionTemplate.Description));
					return null;
				}

				itemAction.Name = taskTemplate is DataModelTemplateTableDateDimension
					? Strings.DimDate1
					: Strings.DimTime1;
			}
			return itemAction;
		}

		private void PopUpProcessFunctionOnCanvas(ToolboxItem item)
		{
			var function = GetItemFunction(item);

			var pt = GetDocumentPoint(FlowDocument?.Actions ?? new FlowDocumentActionList());

			var itemAction = GetItemFunctionAction(pt, function);

			DragDropAddOrInsertAction(pt, itemAction);
		}

		private void PopUpProcessTemplateOnCanvas(ToolboxItem item)
		{
			var taskTemplate = GetItemTaskTemplate(item);
			var pt = GetDocumentPoint(FlowDocument?.Actions ?? new FlowDocumentActionList());

			var itemAction = GetItemTemplateAction(pt, taskTemplate);

			if (itemAction == null)
				return;

			DragDropAddOrInsertAction(pt, itemAction);
		}

		/// <summary>
		/// Ignored entirely while a node is being renamed. Delete, or Ctrl+Backspace as checked by
		/// IsMacDeleteCombination, runs the deletion handler directly with a fresh CancelEventArgs;
		/// other keys go to the base handler.
		/// </summary>
		protected override void OnKeyUp(KeyEventArgs e)
		{
			if (IsRenaming)
			{
				return;
			}

			bool IsMacDeleteCombination()
			{
				return e.Key == Key.Back && Keyboard.Modifiers.HasFlag(ModifierKeys.Control);
			}
			if (e.Key == Key.Delete || IsMacDeleteCombination())
			{
				var evt = new CancelEventArgs();
				FlowDiagramViewBase_SelectionDeleting(this, evt);
			}
			else
			{
				base.OnKeyUp(e);
			}
		}

		/// <summary>
		/// Builds a Remove transaction from the selection and hands it to ProcessDelete. The cast
		/// requires CancelEventArgs, and any error is shown.
		/// </summary>
		protected virtual void FlowDiagramViewBase_SelectionDeleting(object sender, EventArgs evt)
		{
			var e = (CancelEventArgs) evt;
			var txn = GetSelectedItems(TransactionActionType.Remove, "Delete");

			try
			{
				ProcessDelete(e, txn);
			}
			catch (Exception ex)
			{
				InfoBoxWPF.ShowError(ex);
			}
		}

		/// <summary>
		/// An empty transaction means no selected object mapped to a document item. In that case
		/// each selected IFlowTreeNode with an object path is removed by path, and the method
		/// returns without setting Cancel. Otherwise the document removes the items and Cancel is
		/// set, telling the raiser to skip its own deletion; this also happens after a
		/// TransferException has been shown.
		/// </summary>
		protected void ProcessDelete(EventArgs e, FlowDocumentTransaction txn)
		{
			var evt = (CancelEventArgs) e;
			try
			{
				if (txn.Items.Count == 0)
				{
					foreach (var obj in Selection)
					{
						if (obj is IFlowTreeNode flowTree && flowTree.ObjectPath != null)
						{
							FlowDocument?.RemoveElement(flowTree.ObjectPath);
						}
					}

					return;
				}
				else
				{
					DiagramDocument.FlowDocument.RemoveItems(txn);
				}
			}
			catch (TransferException ex)
			{
				InfoBoxWPF.ShowError(ex);
			}

			evt.Cancel = true;
		}
        
		/// <summary>
		/// Maps each selected diagram object to its document item. Nodes map to their action, and
		/// map links to their map, or to the connector when the map is not a document item.
		/// Data-model links map to their relationship, and other flow links to their connector.
		/// Switch cases are tried in order, so the specific link kinds match before the general
		/// IFlowLink case; self-join relationships are left out, and other objects add nothing.
		/// </summary>
		public FlowDocumentTransaction GetSelectedItems(TransactionActionType actionType, string description)
		{
			var items = new FlowDocumentTransaction() {Description = description};

			foreach (var value in Selection)
			{
				switch (value)
				{
					case IFlowNode node:
						AddNodeItem(node, items, actionType);
						break;

					case IMapLink map:
						var link1 = map.Map as FlowDocumentItemBase
						            ?? map.Connector;
						items.Items.Add(link1, actionType, null);
						break;
                    
					case DataModelLinkControl dml:
						AddDataModelLinkItem(dml, items, actionType);
						break;
                    
					case IFlowLink link:
						items.Items.Add(link.Connector, actionType, null);
						break;
				}
			}

			return items;
		}

		private void AddNodeItem(IFlowNode node, FlowDocumentTransaction items, TransactionActionType actionType)
		{
			items.Items.Add(node.Item, actionType, null);
		}

		private void AddDataModelLinkItem(DataModelLinkControl dml, FlowDocumentTransaction items, TransactionActionType actionType)
		{
			if (dml.RelationshipConnector.RelationshipType != RelationshipType.SelfJoin)
				items.Items.Add(dml.RelationshipConnector, actionType, null);
		}

		/// <summary>
		/// After a move, the moved nodes' bounds are sent to the document together with this view's
		/// Name.
		/// </summary>
		private void DiagramViewFlowBase_SelectionMoved(object sender, EventArgs e)
		{
			var selectedFlowNodes = Selection.OfType<IFlowNode>().ToList();
			DiagramDocument.RaiseBoundsChanged(selectedFlowNodes, Name);
		}

		private void DiagramViewFlowBase_ObjectHover(object sender, DiagramObjectEventArgs evt)
		{
			CurrentlyHoveringObject = evt.DiagramObject;
		}

		private void DiagramViewFlowBase_BackgroundHover(object sender, DiagramObjectEventArgs evt)
		{
			CurrentlyHoveringObject = null;
		}

		public override void Undo()
		{
			DiagramDocument.Undo();
		}

		public override void Redo()
		{
			DiagramDocument.Redo();
		}
				
		public override bool CanEditCopy()
		{
			return AnyActionSelected;
		}

		public override bool CanEditDelete()
		{
			return AnyLinkOrActionSelected;
		}

		public override bool CanEditCut()
		{
			return AnyActionSelected;
		}

		/// <summary>
		/// Paste availability comes from the document, and is false when there is no document.
		/// </summary>
		public override bool CanEditPaste()
		{
			return FlowDocument?.CanPaste ?? false;
		}

		public override void EditCut()
		{
			try
			{
				FlowDocument?.Cut(GetSelectedItems(TransactionActionType.Remove, Strings.Cut));
			}
			catch (Exception ex)
			{
				InfoBoxWPF.ShowError(ex);
			}
		}

		public override void EditCopy()
		{
			try
			{
				FlowDocument?.Copy(GetSelectedItems(TransactionActionType.Copy, "Copy"));
			}
			catch (Exception ex)
			{
				InfoBoxWPF.ShowError(ex);
			}
		}

		public void CreateSubflow()
		{
			GetSelectedItems(TransactionActionType.Copy, "CreateSubflow");
		}

		/// <summary>
		/// Pasting stays set for the duration of the paste and is reset in finally, even on error.
		/// The view name is passed only when the document knows this view, and the pasted items
		/// replace the current selection.
		/// </summary>
		public override void EditPaste()
		{
			try
			{
				DiagramDocument.Pasting = true;
				var view = FlowDocument?.Views?.Contains(Name) == true ? Name : null;

				var txn = FlowDocument?.Paste(view);
				
				if(txn != null)
					SelectItems(txn.Items.Select(item => item.Value), true);
			}
			catch (Exception ex)
			{
				InfoBoxWPF.ShowError(ex);
			}
			finally
			{
				DiagramDocument.Pasting = false;
			}
		}
		
		/// <summary>
		/// The layout moves nodes in the diagram; raising bounds for all nodes then writes the new
		/// positions to the document.
		/// </summary>
		public override void AutoLayout()
		{
			base.AutoLayout();
			RaiseBoundsChangedForAllNodes();
		}
		
		/// <summary>
		/// Selects the map with that object path together with both end nodes, and scrolls only the
		/// source tree to its node; an unknown path does nothing.
		/// </summary>
		public void FindMapSource(string objectPath)
		{
			var map = DiagramDocument.FlowDocument.Maps[objectPath];
			if (map == null) return;
			Selection.Clear();
			FocusMap(map, true, false);
		}

		/// <summary>
		/// The path's node part finds the action node, and then the tree element within it; if
		/// either is missing, nothing happens.
		/// </summary>
		public void FindNode(string objectPath)
		{
			if (string.IsNullOrWhiteSpace(objectPath)) return;

			var diagramObj = DiagramDocument.FindFlowNode(objectPath.GetNode())?.GetTreeNode(objectPath, false);
			if (diagramObj == null)
				return;

			Selection.Clear();
			FocusNode(diagramObj);
		}

		/// <summary>
		/// Selects every given map with both of its ends, scrolling both trees for each map.
		/// </summary>
		public void HighLightMaps(FlowDocumentItemMap[] maps)
		{
			Selection.Clear();
			foreach (var map in maps)
			{
				FocusMap(map, true, true);
			}
		}
		
		/// <summary>
		/// Finds every map that starts at the path and focuses its destination; the selection is
		/// cleared even when no map matches.
		/// </summary>
		public void FindMapDestinations(string objectPath)
		{
			var links = DiagramDocument.FlowDocument.Maps
				.Where(map => map.Start == objectPath)
				.ToList();

			Selection.Clear();
			foreach (var map in links)
			{
				FocusMap(map, focusSource: false, focusDest: true);
			}
		}

		/// <summary>
		/// Works on a fresh object, or on an XML-serialized clone of the map's settings, and
		/// assigns it back only when the dialog returns true, so cancelling leaves the map as it
		/// was.
		/// </summary>
		internal void EditMapDynamicProperties(FlowDocumentItemMap map)
		{
			DynamicMapProperties dynamicMapProperties = null;
			
			if (!map.HasDynamicMap)
			{
				dynamicMapProperties = new DynamicMapProperties();
			}
			else
			{
				dynamicMapProperties = XmlConverter.CloneWithXmlSerialization(map.DynamicMapProperties);
			}
			
			var form = new FormDynamicMapPropertiesWpf
			{
				DynamicMapProperties = dynamicMapProperties
			};

			if (form.ShowDialog()==true)
				map.DynamicMapProperties = dynamicMapProperties;
		}

		public void ClearSelection()
		{
			Selection.Clear();
		}
		
		/// <summary>
		/// Items without a matching IDiagramNode in the view are skipped.
		/// </summary>
		public void SelectItems(IEnumerable<FlowDocumentItemBase> items, bool clearSelection = true)
		{
			if (clearSelection)
			{
				ClearSelection();
			}
			
			foreach (var item in items)
			{
				var node = GetDiagramNode(item) as IDiagramNode;
				if (node != null)
				{
					Selection.Add(node);
				}
			}			
		}

		/// <summary>
		/// Override this to cover more item kinds; the base maps actions, maps and links to their
		/// diagram objects and returns null for anything else.
		/// </summary>
		protected virtual object GetDiagramNode(FlowDocumentItemBase item)
		{
			switch (item)
			{
				case FlowDocumentItemAction action:
					return DiagramDocument.FindFlowNode(action);
				
				case FlowDocumentItemMap map:
					return DiagramDocument.FindMapLink(map);
				
				case FlowDocumentItemLink link:
					return DiagramDocument.FindLink(link);
				
				default:
					return null;
			}
		}

		internal void FindMapSourceAndDestination(FlowDocumentItemMap map)
		{
			FocusMap(map, true, true);
		}

		/// <summary>
		/// Marks the map's link control as selected in the underlying diagram, adds the link and
		/// both end nodes to the selection, and scrolls each end's tree to its node when asked.
		/// </summary>
		private void FocusMap(FlowDocumentItemMap map, bool focusSource, bool focusDest)
		{
			var mapLink = DiagramDocument.FindMapLink(map);

			var fromNode = mapLink.FromNode as IFlowTreeNode;
			var toNode = mapLink.ToNode as IFlowTreeNode;

			if (mapLink is BaseLinkControl {Link: { }} goMapLink)
			{
				goMapLink.Link.IsSelected = true;
			}

			Selection.Add(mapLink);
			Selection.Add(fromNode);
			Selection.Add(toNode);

			if (focusSource && fromNode != null)
			{
				fromNode.Tree.FocusNode(fromNode);
			}

			if (focusDest && toNode != null)
			{
				toNode.Tree.FocusNode(toNode);
			}
		}

		private void FocusNode(IDiagramTreeNode node)
		{
			node?.Tree.FocusNode(node);
		}

		/// <summary>
		/// Sends every node's current bounds to the document and returns the resulting transaction.
		/// </summary>
		protected FlowDocumentTransaction RaiseBoundsChangedForAllNodes()
		{
			return DiagramDocument.RaiseBoundsChanged(DiagramDocument.Tasks.ToList());
		}

		protected void StoreBoundsForAllNodes()
		{
			DiagramDocument.StoreNodeBoundsForAllNodes(DiagramDocument.Tasks.ToList());
		}

		internal bool CanInsertAction(FlowDocumentItemAction action, string objectPath,
			DropAction dropAction = DropAction.InsertAfter)
		{
			return false;
		}

		/// <summary>
		/// Inserts the dropped node's action at the object path with the given drop action, waiting
		/// synchronously; without a document nothing happens.
		/// </summary>
		internal void RaiseFlowActionDropped(IFlowNode selectingFlowNode, string objectPath, DropAction dropAction)
		{
			FlowDocument?.InsertAction(selectingFlowNode.Item, objectPath, dropAction).Wait();
		}

		/// <summary>
		/// Runs inside one model transaction. Observation and document updates are paused while
		/// each task node sizes itself, so no change is sent per node. Afterwards both are turned
		/// back on and all bounds are raised in one go.
		/// </summary>
		public void AutoFitAll()
		{
			(DiagramDocument as DiagramDocumentFlowModel)?.StartTransaction("AutoFitAll");
			
			DiagramDocument.IsObserving = false;
			DiagramDocument.SuspendFlowDocumentUpdates = true;
			foreach (var action in DiagramDocument.Tasks)
			{
				action.SizeToFit();
			}
			DiagramDocument.SuspendFlowDocumentUpdates = false;
			DiagramDocument.IsObserving = true;
			RaiseBoundsChangedForAllNodes();
			
			(DiagramDocument as DiagramDocumentFlowModel)?.CommitTransaction("AutoFitAll");
		}

		private void ToggleMessages()
		{
			(DiagramDocument as DiagramDocumentModelBase)?.ToggleMessages();
		}

		/// <summary>
		/// Bridges the diagram's LinkCreated event to the overridable OnFlowLinkCreated.
		/// </summary>
		private async Task FlowDiagramViewBase_LinkCreated(object sender, DiagramSelectionEventArgs evt)
		{
			await OnFlowLinkCreated((IDiagramLink) evt.DiagramObject);
		}

		/// <summary>
		/// Port ids on tree elements end with InMap or OutMap, and stripping the last such suffix
		/// gives the element path; for example "X.YOutMap" gives "X.Y". Links between whole nodes
		/// keep empty paths. The method returns true only when both paths resolve to tree items in
		/// the flow model.
		/// </summary>
		protected bool TryGetTreeItemsFromLink(IDiagramLink goLink, out TreeItem from, out TreeItem to)
		{
			var fromPath = "";
			var toPath = "";
			
			if (goLink is BaseLinkControl { Link: { } goMapLink })
			{
				var isSourceMap = goMapLink.FromPortId.EndsWith("Map");
				var isTargetMap = goMapLink.ToPortId.EndsWith("Map");

				if (isSourceMap)
				{
					if (goMapLink.FromPortId.EndsWith("OutMap"))
					{
						var index = goMapLink.FromPortId.LastIndexOf("OutMap", StringComparison.Ordinal);
						fromPath = goMapLink.FromPortId[..index];
					}
					else if (goMapLink.FromPortId.EndsWith("InMap"))
					{
						var index = goMapLink.FromPortId.LastIndexOf("InMap", StringComparison.Ordinal);
						fromPath = goMapLink.FromPortId[..index];
					}
				}
				
				if (isTargetMap)
				{
					if (goMapLink.ToPortId.EndsWith("InMap"))
					{
						var index = goMapLink.ToPortId.LastIndexOf("InMap", StringComparison.Ordinal);
						toPath = goMapLink.ToPortId[..index];
					}
					else if (goMapLink.ToPortId.EndsWith("OutMap"))
					{
						var index = goMapLink.ToPortId.LastIndexOf("OutMap", StringComparison.Ordinal);
						toPath = goMapLink.ToPortId[..index];
					}
				}
			}
			
			from = (DiagramDocument as DiagramDocumentFlowModel)?.GetTreeItem(fromPath);
			to = (DiagramDocument as DiagramDocumentFlowModel)?.GetTreeItem(toPath);

			return from != null && to != null;
		}
		
		/// <summary>
		/// Turns a link the user just drew into document data. While another link is being
		/// processed, the new one is removed, with a warning if AI mapping is running. A link
		/// between two tree elements becomes a data map, added on a background task with AI
		/// matching when IsAiMappingAllowed says so and exact-name matching otherwise. A link
		/// between two whole nodes becomes a document link. In each handled case, the drawn link
		/// control is removed from the diagram.
		/// </summary>
		protected virtual async Task OnFlowLinkCreated(IDiagramLink goLink)
		{
			if (_Suspend)
			{
				DiagramDocument.Remove(goLink);
				if (!IsMappingAllowed)
					ToastNotification.ShowWarning(Strings.MappingNotAllowed);

				return;
			}

			try
			{
				// A progress form and cancellation source are prepared for every link, though the
				// form is shown only for AI matching.
				FormShowProgressWPF progressForm = SetProgressFormInfo();
				var cancellationTokenSource = GetCancellationToken();

				// Cancelling, for example through the form's Cancel button, also publishes a close
				// request for the form.
				cancellationTokenSource.Token.Register(
					() =>
					{
						// make sure the form closes
						CloseProgressForm();
					}
				);

				RegisterProgressFormEvents(cancellationTokenSource, progressForm);

				if (_Suspend)
					return;

				var fromIFnode = (IFlowNode) goLink.FromNode.TopLevelObject;
				var toIFnode = (IFlowNode)goLink.ToNode.TopLevelObject;

				// Set before the first await, so a link drawn during the mapping hits the guard at
				// the top; the finally block clears it.
				_Suspend = true;

				bool hasTreeItems = TryGetTreeItemsFromLink(goLink, out var from, out var to);

				if (hasTreeItems) //map
				{
					DiagramDocument.Remove(goLink);
					MapType mapType = MapType.Data;
					
					var itemMap = new FlowDocumentItemMap(from.PathString, to.PathString, MapType.Data)
					{
						MapLinkType = mapType
					};

					// May throw for hierarchical layouts when AI mapping is on; the catch below
					// shows that error.
					var automapType = IsAiMappingAllowed(from, to) ? AutoMapperMatchType.AiMatch : 
						AutoMapperMatchType.ExactName;

					var flowDocument = DiagramDocument.FlowDocument;
					
                    // The map is added on a thread-pool task that also receives the cancellation
                    // token and publishes a close request for the progress form when it finishes
                    // or fails.
                    var task = Task.Run(async () =>
                    {
	                    try
	                    {
		                    await flowDocument.AddMap(itemMap, cancellationTokenSource, automapType).ConfigureAwait(true);
	                    }
	                    finally
	                    {
		                    CloseProgressForm();
	                    }
                    }, cancellationTokenSource.Token);

                    // For AI matching, new links are refused and the modal progress form is shown;
                    // ShowDialog blocks here until the form closes. Exact-name matching shows no
                    // form.
                    if (automapType == AutoMapperMatchType.AiMatch)
                    {
	                    IsMappingAllowed = false;
	                    ShowProgressForm(progressForm);
                    }

                    // Awaited after the form closes, so failures from AddMap reach the catch
                    // block.
                    await task;
				}
				else
				{
					if (!(goLink.FromNode is IFlowTreeNode) &&
					    !(goLink.ToNode is IFlowTreeNode))
					{
						var itemLink = new FlowDocumentItemLink(fromIFnode.Item.Name, toIFnode.Item.Name,
							goLink.GetLinkType());
						// A loop source forces a Loop link, and holding Alt at this moment
						// overrides any link type with Lookup.
						if (fromIFnode.Item.IsLoop)
						{
							itemLink.LinkType = FlowDocumentLinkType.Loop;
						}

						if (Keyboard.Modifiers == ModifierKeys.Alt)
						{
							itemLink.LinkType = FlowDocumentLinkType.Lookup;
						}

						DiagramDocument
							.FlowDocument
							.AddLink(itemLink);

						// remove the default link control
						DiagramDocument.Remove(goLink);
						return;
					}

					// A link with a tree element at only one end is discarded.
					DiagramDocument.Remove(goLink);
				}
			}
			catch (Exception ex)
			{
				CloseProgressForm();
				IsMappingAllowed = true;
				InfoBoxWPF.ShowError(ex);
			}
			finally
			{
				CloseProgressForm();
				_Suspend = false;
				IsMappingAllowed = true;
			}
		}

		/// <summary>
		/// Cancel both signals the token and closes the form.
		/// </summary>
		private void RegisterProgressFormEvents(CancellationTokenSource cancellationTokenSource,
			FormShowProgressWPF progressForm)
		{
			progressForm.ButtonCancel.Click += (sender, args) =>
			{
				cancellationTokenSource.Cancel();
				progressForm.Close();
			};
		}

		private CancellationTokenSource GetCancellationToken()
		{
			return new CancellationTokenSource();
		}

		/// <summary>
		/// The progress form shows its Cancel button and a status text about AI mapping.
		/// </summary>
		private FormShowProgressWPF SetProgressFormInfo()
		{
			var form = new FormShowProgressWPF {ButtonCancel = {Visibility = Visibility.Visible}, Status = Strings.AINorthStarIsFindingMapsOnSemanticCloseness};

			return form;
		}

		/// <summary>
		/// With AI mapping enabled, a hierarchical source or target throws a CPException instead of
		/// returning false. Otherwise AI matching is used only when it is enabled, neither end is a
		/// single meta element, and the destination action has at least one inbound field.
		/// </summary>
		protected bool IsAiMappingAllowed(TreeItem from, TreeItem to)
		{
			if (AIMappingEnabled && CheckHierarchialLayout(from, to))
				throw new CPException(Messages.AiMappingDoesnotSupportHierarchicalLayout.Text);

			var inboundFields = to?.Action?.ItemData?.GetInboundMeta()?.GetAllFields() ?? new List<object>();

			var aiMappingCanBePerformed = AIMappingEnabled && from.MetaElement == null &&
			                              to.MetaElement == null && inboundFields.Count > 0;
			
			return aiMappingCanBePerformed;
		}

		/// <summary>
		/// A layout counts as hierarchical when either side's meta has children or referenced
		/// objects.
		/// </summary>
		protected bool CheckHierarchialLayout(TreeItem from, TreeItem to)
		{
			return from.Meta.Children.Count > 0 || from.Meta.Referenced.Count > 0 ||
			       to.Meta.Children.Count > 0 || to.Meta.Referenced.Count > 0;
		}


		/// <summary>
		/// Closes the progress form indirectly, by publishing a close request.
		/// </summary>
		private void CloseProgressForm()
		{
			ProgressFormClosingEventController.PublishCloseFormRequest();
		}

		private void ShowProgressForm(FormShowProgressWPF progressForm)
		{
			progressForm.ShowDialog();
		}

		private bool IsTreeNode(IDiagramObject goObject)
		{
			return goObject is IDiagramTreeNodeWithPorts;
		}

		/// <summary>
		/// Arrow keys are always marked handled. With a tree element as the primary selection,
		/// Right expands it, Left collapses it, and Down or Up moves the selection to the next or
		/// previous element, each returning before the base handler. Every other case falls through
		/// to base handling, after which F2 starts renaming the primary node and F1 shows its
		/// template's help when the template supports help.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs evt)
		{
			var key = evt.Key;
			if(IsHandlingKeyDown(key))
			{
				evt.Handled = true;
				if(Selection != null && Selection.Count > 0 && IsTreeNode(Selection.Primary))
				{
					var treeNode = (IDiagramTreeNodeWithPorts)Selection.Primary;
					var tree = treeNode.Tree;

					switch (key)
					{
						case Key.Right:
							if(treeNode is ICollapsible cn)
							{
								cn.Expand();
							}
							return;

						case Key.Down:
							var diagramNode = tree.GetNextNode(treeNode);
							if(diagramNode == null)
								return;
							// The selection is cleared before the next node's Document is checked,
							// so a node without a Document leaves nothing selected.
							Selection.Clear();
							if(diagramNode?.Document != null)
							{
								Selection.Add(diagramNode);
							}
							return;

						case Key.Left:
							if(treeNode is ICollapsible ic)
							{
								ic.Collapse();
							}
							return;

						case Key.Up:
							var iDiagramNode = tree.GetPreviousNode(treeNode);

							if(iDiagramNode == null)
								return;

							Selection.Clear();
							
							if(iDiagramNode?.Document != null)
							{
								Selection.Add(iDiagramNode);
							}
							return;
					}
				}
			}

			base.OnKeyDown(evt);

			if(evt.Key == Key.F2)
			{
				(Selection?.Primary as IFlowNode)?.Rename(this);
			}

			if(evt.Key == Key.F1)
			{
				((Selection?.Primary as BaseNodeControl)?.TaskTemplate as ISupportsHelp)?.ShowHelp();
			}
		}

		/// <summary>
		/// True for any arrow key, with or without modifiers.
		/// </summary>
		private bool IsHandlingKeyDown(Key key)
		{
			if (key == Key.Up || key == Key.Down || key == Key.Left || key == Key.Right)
			{
				return true;
			}

			if (Keyboard.Modifiers == ModifierKeys.Shift && 
			    (key == Key.Up || key == Key.Down || key == Key.Left || key == Key.Right))
			{
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// Context menu commands come from GetContextSpecificCommands at the clicked document
		/// point, and the menu is rebuilt on each click.
		/// </summary>
		protected override void OnBackgroundContextClicked(DiagramObjectEventArgs e)
		{
			base.OnBackgroundContextClicked(e);
			var list = GetContextSpecificCommands(e.DocPoint);
			BuildPopupMenu(list);
			((Selmerel.UserInterface.WrapperContainers.BarControls.UiPopupMenu) PopupMenu)?.Show(ContextControl, Selmerel.UserInterface.ContextMenuPlacement.Mouse);
		}

		/// <summary>
		/// The base returns no commands; subclasses supply their own.
		/// </summary>
		protected virtual List<ICommand> GetContextSpecificCommands(Point docPoint)
		{
			return new List<ICommand>();
		}

		private void BuildPopupMenu(List<ICommand> contextSpecificCommands)
		{
			DiagramToolbarBuilder builder = new DiagramToolbarBuilder();
			PopupMenu = builder.BuildPopupMenu(contextSpecificCommands);
		}

		/// <summary>
		/// Opens properties only for a double click on a flow node whose event reports LeftShift or
		/// RightShift as its key; other clicks return early. Errors are shown rather than thrown.
		/// </summary>
		private void FlowDiagramViewBase_ObjectDoubleClicked(object sender, EventArgs evt)
		{
		    try
		    {
			    var eventArgs = (DiagramObjectEventArgs) evt;
				if(eventArgs.Key != Key.LeftShift && eventArgs.Key != Key.RightShift)  {
					return;
			    }
			    if(eventArgs.DoubleClick)
			    {
				    if(eventArgs.DiagramObject?.TopLevelObject is IFlowNode)
				    {
					    HandleGoObjectDoubleClick(eventArgs.DiagramObject);
				    }
			    }
			} catch(Exception eX) {
				HandleError(eX);
			}
		}

		/// <summary>
		/// Runs the action-properties command when it is allowed. When the command is enabled but
		/// not allowed, a not-authorized error is shown; otherwise nothing happens.
		/// </summary>
		protected virtual void HandleGoObjectDoubleClick(IDiagramObject goObject)
		{
			var command = new FlowCommandActionProperties();
			if(command.IsAllowed) {
				command.Run();
				return;
			}
			if(command.Enabled) {
				InfoBoxWPF.ShowError(Messages.YouAreNotAuthorizedToPerformThisOperation.Text);
			}
		}

		/// <summary>
		/// Remembers the item and gives aggregate fields a default function. It then opens the
		/// shared-action editor for shared items and the regular editor for the rest. Transfer and
		/// provider errors are shown, and a null item does nothing.
		/// </summary>
		public void ShowEditorByAction(FlowDocumentItemAction item, bool useFixedTemplate = false)
		{
			if (item == null) return;

			try
			{
				_CurrentlyEditingObject = item;
				ApplyDefaultValueForAggregateTransformation(_CurrentlyEditingObject);
				
				if(_CurrentlyEditingObject.IsSharedItem)
				{
					ShowSharedEditor(_CurrentlyEditingObject);
				}
				else
				{
					ShowEditorWPF(_CurrentlyEditingObject, useFixedTemplate);
				}
			}
			catch (TransferException ex)
			{
				HandleError(ex);
			}
			catch(DbProviderException ex) {
				HandleError(ex);
			}
		}
		
		public void ShowEditor(IDiagramObject goObject, bool useFixedTemplate = false)
		{
			try
			{
				var item = ((IFlowNode) goObject.TopLevelObject).Item;
				ShowEditorByAction(item, useFixedTemplate);

				(goObject as BaseNodeControl)?.Focus();
			}
			catch (TransferException ex)
			{
				HandleError(ex);
			}
			catch(DbProviderException ex) {
				HandleError(ex);
			}
		}

		public virtual void ShowEditor(FlowDocumentItemAction flowDocumentItem, bool useFixedTemplate = false)
		{
			ShowEditorWPF(flowDocumentItem, useFixedTemplate);
		}
        
		private TaskActionContainerWPF ActionControl { get; set; }
		private object DiagramViewControl { get; set; }

		/// <summary>
		/// Has two modes, chosen by ShowWizardAsPopups. In popup mode a modal ActionEditorFormWPF
		/// edits the item; data-model relationships are passed as an XML clone, the view is frozen
		/// while the form is open, and the window is pulled back on screen. Otherwise a
		/// TaskActionContainerWPF replaces this control's Content in place and the diagram toolbar
		/// is hidden until HideActionControl restores both.
		/// </summary>
		public virtual void ShowEditorWPF(FlowDocumentItemAction flowDocumentItem, bool useFixedTemplate = false)
		{
			if (ControlEventLog.IsRecording)
			{
				ControlEventLog.LogDoubleClick(flowDocumentItem.Name,nameof(DiagramViewFlowBaseWpf));
			}

			if (JaldaLinContext.Client.ShowWizardAsPopups)
			{
				_EditorFormWPF = new ActionEditorFormWPF(this);
				_EditorFormWPF.ControlAdded += _EditorForm_ControlAddedWPF;
				_EditorFormWPF.Closed += _EditorForm_FormClosedWPF;
				var flowBaseIcon = IconManager.MakeIcon((ImageSource) flowDocumentItem.ActionTemplate.Image, 16, true);
				_EditorFormWPF.Icon = flowBaseIcon;
				if (useFixedTemplate)
				{
					_EditorFormWPF.FixedTemplate = flowDocumentItem.Clone().ActionTemplate;
				}

				_EditorFormWPF.TaskItem = flowDocumentItem;

				if (FlowDocument is DataModelDocumentBase document)
				{
					_EditorFormWPF.Relationships =
						XmlConverter.CloneObject<FlowDocumentRelationshipList>(document.Relationships);
				}
				_EditorFormWPF.OKClicked += _EditorFormWPF_OKClicked;
				_EditorFormWPF.ItemChangedSaveOkClicked += _EditorForm_ItemChangedSaveOkClickedWPF;
				_EditorFormWPF.CancelClicked += _EditorFormWPF_CancelClicked;
				_EditorFormWPF.ShowInTaskbar = false;
				_EditorFormWPF.WindowStartupLocation = WindowStartupLocation.CenterOwner;

				// Freezing also disables the view (see IsFrozen); _EditorForm_FormClosedWPF
				// unfreezes it.
				IsFrozen = true;
				var systemDimensions = new Rect(0, 0, SystemParameters.PrimaryScreenWidth,
					SystemParameters.PrimaryScreenHeight);

				// Keeps at least 100 units of the window on the primary screen: on a 1920-wide
				// screen a Left of 1900 becomes 1820. The checks below then set negative positions
				// to 0.
				if (_EditorFormWPF.Left + 100 > systemDimensions.Width)
				{
					_EditorFormWPF.Left = systemDimensions.Width - 100;
				}

				if (_EditorFormWPF.Top + 100 > systemDimensions.Height)
				{
					_EditorFormWPF.Top = systemDimensions.Height - 100;
				}

				if (_EditorFormWPF.Top < 0)
				{
					_EditorFormWPF.Top = 0;
				}

				if (_EditorFormWPF.Left < 0)
				{
					_EditorFormWPF.Left = 0;
				}

				// Modal, so it returns after the window closes. Size and position are set by
				// SizePopupWPF when the editor's control is added.
				_EditorFormWPF.ShowDialog();
			}
			else
			{
				ActionControl = new TaskActionContainerWPF(this);
				ActionControl.TaskItem = flowDocumentItem;
				ActionControl.OkClicked += ActionControl_OkClicked;
				ActionControl.CancelClicked += ActionControl_CancelClicked;
				if (useFixedTemplate)
				{
					ActionControl.FixedTemplate = flowDocumentItem.Clone().ActionTemplate;
				}
                            
				// The canvas content is kept here so HideActionControl can put it back.
				DiagramViewControl = Content;
				Content = ActionControl;
				
				DiagramWindow.ToolBarVisible = false;
			}
		}

		private void ActionControl_CancelClicked(object sender, EventArgs e)
		{
			HideActionControl();
		}

		/// <summary>
		/// Applies the edited item and always returns to the canvas, also after a TransferException
		/// has been shown.
		/// </summary>
		protected virtual void ActionControl_OkClicked(object sender, EventArgs e)
		{
			try
			{
				ReplaceItem(ActionControl.TaskItem);
			}
			catch(TransferException ex)
			{
				InfoBoxWPF.ShowError(this, ex);
			}
			finally {
				HideActionControl();
			}
		}
		
		private void HideActionControl()
		{
			Content = DiagramViewControl;
			DiagramWindow.ToolBarVisible = true;
		}
		
		/// <summary>
		/// Opens the shared-action editor modelessly; the view stays frozen until the form's Closed
		/// handler runs.
		/// </summary>
		public virtual void ShowSharedEditor(FlowDocumentItemAction itemAction)
		{
			if (ControlEventLog.IsRecording)
			{
				ControlEventLog.LogDoubleClick(itemAction.Name,nameof(DiagramViewFlowBaseWpf));
			}
			_SharedEditorForm = new FormSharedActionWPF(FlowDocument);
			_SharedEditorForm.OKClicked += _SharedEditorForm_OKClicked;
			_SharedEditorForm.CancelClicked += _SharedEditorForm_CancelClicked;
			_SharedEditorForm.Closed += _SharedEditorForm_FormClosed;
			_SharedEditorForm.Action = itemAction;
			_SharedEditorForm.ShowInTaskbar = false;
			IsFrozen = true;
			_SharedEditorForm.Show();
		}

		private void _SharedEditorForm_CancelClicked(object sender, EventArgs e)
		{
			CloseSahredEditor();
		}

		/// <summary>
		/// Stores the chosen file as the action's shared path and passes the new path to the
		/// document; the form is closed in every case.
		/// </summary>
		private void _SharedEditorForm_OKClicked(object sender, EventArgs e)
		{
			try
			{
				var action = _SharedEditorForm?.Action;
				if (action == null) return;
				
				action.SharedItemPath = new SharedResourceFilePath(_SharedEditorForm.FilePath);
				FlowDocument?.ChangeSharedActionFilePath(action.Name, action.DocumentItemData,
					_SharedEditorForm.FilePath.UncPath);
			}
			catch (TransferException ex)
			{
				InfoBoxWPF.ShowError(this, ex);
			}
			finally
			{
				CloseSahredEditor();
			}
		}

		private void HandleError(Exception ex)
		{
			InfoBoxWPF.ShowError(ex);
		}

		private void _EditorForm_ControlAddedWPF(object sender, EventArgs e)
		{
			SizePopupWPF();
		}

		/// <summary>
		/// Applies saved editor placement. The location comes from the user defaults, 0 when absent
		/// and never negative. The size comes from the per-template defaults, with a minimum of 300
		/// by 300, and the window state is the saved one, Normal when none is stored.
		/// </summary>
		public void SizePopup()
		{
			if (_EditorFormWPF == null) return;
			var upperLeft = GetDefaultLocation();
			var size = GetDefaultSize(_EditorFormWPF.TaskItem);
			var state = Retrieve(_EditorState);
			var stateObject = string.IsNullOrEmpty(state) ? WindowState.Normal : (WindowState)Enum.Parse(typeof(WindowState), state);

			if (size == Size.Empty)
			{
				size = new Size(_EditorFormWPF.ContainerSize.Width, _EditorFormWPF.ContainerSize.Height);

				size.Height += 40;
				size.Width += 15;
			}

			upperLeft.X = Math.Max(upperLeft.X, 0);
			upperLeft.Y = Math.Max(upperLeft.Y, 0);
			size.Width = Math.Max(size.Width, 300);
			size.Height = Math.Max(size.Height, 300);

			_EditorFormWPF.WindowStartupLocation = WindowStartupLocation.Manual;
			_EditorFormWPF.Left = upperLeft.X;
			_EditorFormWPF.Top = upperLeft.Y;
			_EditorFormWPF.Width = size.Width;
			_EditorFormWPF.Height = size.Height;
			_EditorFormWPF.WindowState = stateObject;
		}
		
		/// <summary>
		/// Works like SizePopup but with a minimum of 730 by 640, so a saved size of 500 by 900
		/// opens at 730 by 900.
		/// </summary>
		public void SizePopupWPF()
		{
			if (_EditorFormWPF == null) return;
			Point upperLeft = GetDefaultLocation();
			Size size = GetDefaultSize(_EditorFormWPF.TaskItem);
			var state = Retrieve(_EditorState);
			var stateObject =
				string.IsNullOrEmpty(state) ? WindowState.Normal : (WindowState) Enum.Parse(typeof(WindowState), state);

			if (size == Size.Empty)
			{
				size = new Size(_EditorFormWPF.ContainerSize.Width, _EditorFormWPF.ContainerSize.Height);

				size.Height += 40;
				size.Width += 15;
			}

			upperLeft.X = Math.Max(upperLeft.X, 0);
			upperLeft.Y = Math.Max(upperLeft.Y, 0);
			size.Width = Math.Max(size.Width, 730);
			size.Height = Math.Max(size.Height, 640);

			_EditorFormWPF.WindowStartupLocation = WindowStartupLocation.Manual;

			_EditorFormWPF.Top = upperLeft.Y;
			_EditorFormWPF.Left = upperLeft.X;
			_EditorFormWPF.Width = size.Width;
			_EditorFormWPF.Height = size.Height;
			_EditorFormWPF.WindowState = stateObject;
		}
        
		protected virtual void CloseEditor()
		{
			IdeManager.Instance?.Form?.Focus();
		}
		
		/// <summary>
		/// Returns focus to the IDE form and closes the popup, which triggers its Closed handler
		/// and with it the saving of its placement.
		/// </summary>
		protected virtual void CloseEditorWPF()
		{
			IdeManager.Instance?.Form?.Focus();
			DisposeForm(_EditorFormWPF);
		}

		/// <summary>
		/// Hook run when a popup editor closes, before its placement is saved; the base does
		/// nothing.
		/// </summary>
		protected virtual void CleanUpEditorHeldObjects()
		{
		}

		/// <summary>
		/// Closes the window if there is one; a null form is ignored.
		/// </summary>
		private static void DisposeForm(Window form)
		{
			form?.Close();
		}
		
		private void CloseSahredEditor()
		{
			DisposeForm(_SharedEditorForm);
		}

		protected virtual void _EditorForm_CancelClicked(object sender, EventArgs e)
		{
			CloseEditor();
		}
		
		protected virtual void _EditorFormWPF_CancelClicked(object sender, EventArgs e)
		{
			CloseEditorWPF();
		}

		private void _EditorForm_OKClicked(object sender, EventArgs e)
		{
			try
			{
				ReplaceItem();
			}
			catch(TransferException ex)
			{
				InfoBoxWPF.ShowError(this, ex);
			}
			finally {
				CloseEditor();
			}
		}
		protected virtual void _EditorFormWPF_OKClicked(object sender, EventArgs e)
		{
			try
			{
				ReplaceItemWPF();
			}
			catch(TransferException ex)
			{
				InfoBoxWPF.ShowError(this, ex);
			}
			finally {
				CloseEditorWPF();
			}
		}

		private void _EditorForm_ItemChangedSaveOkClicked(object sender, EventArgs e)
		{
			ReplaceItem();
		}

		/// <summary>
		/// Applies the edited item while the editor window stays open.
		/// </summary>
		private void _EditorForm_ItemChangedSaveOkClickedWPF(object sender, EventArgs e)
		{
			DiagramDocument.FindFlowNode(_EditorFormWPF?.TaskItem);
			ReplaceItemWPF();
		}

		private void ReplaceItem()
        {
            ReplaceItem(_EditorFormWPF?.TaskItem);
        }
        
        private void ReplaceItemWPF()
        {
            ReplaceItem(_EditorFormWPF?.TaskItem);
        }

        /// <summary>
        /// The base replacement only tells the diagram document that the action changed; subclasses
        /// can do more.
        /// </summary>
        public virtual void ReplaceItem(FlowDocumentItemAction action)
        {
	        DiagramDocument.RaiseActionChanged(action);
	    }

		private void _EditorForm_FormClosed(object sender, System.EventArgs e)
		{
			CleanUpEditorHeldObjects();
			SaveEditorLocationDimensions();
			IsFrozen = false;
			_EditorFormWPF = null;
		}
		/// <summary>
		/// Cleanup runs first, then the placement is saved while _EditorFormWPF is still set, and
		/// only then is the view unfrozen and the field cleared. This order matters because the
		/// save reads the form through the field.
		/// </summary>
		private void _EditorForm_FormClosedWPF(object sender, System.EventArgs e)
		{
			CleanUpEditorHeldObjects();
			SaveEditorLocationDimensionsWPF();
			IsFrozen = false;
			_EditorFormWPF = null;
		}
		private void _SharedEditorForm_FormClosed(object sender, System.EventArgs e)
		{
			IsFrozen = false;
			_SharedEditorForm = null;
		}

		protected string GetNextTaskName(IFlowActionTemplate taskTemplate)
		{
			return FlowDocument?.GetNextTaskName(taskTemplate);
		}

		/// <summary>
		/// Reads the undo list on the component's dispatcher when called from another thread;
		/// without a document the list is empty.
		/// </summary>
		public override string[] GetUndoCommands()
		{
			if (DiagramViewComponent.IsInvokeRequired)
			{
				return DiagramViewComponent.ComponentDispatcher.Invoke(() =>
					FlowDocument?.UndoManager?.UndoItems ?? Array.Empty<string>());
			}

			return FlowDocument?.UndoManager?.UndoItems ?? Array.Empty<string>();
		}

		public override string[] GetRedoCommands()
		{
			if (DiagramViewComponent.IsInvokeRequired)
			{
				return DiagramViewComponent.ComponentDispatcher.Invoke(() =>
					FlowDocument?.UndoManager?.RedoItems ?? Array.Empty<string>());
			}

			return FlowDocument?.UndoManager?.RedoItems ?? Array.Empty<string>();
		}

		public override void Undo(int commandCount)
		{
			FlowDocument?.UndoManager.Undo(commandCount);
		}

		public override void Redo(int commandCount)
		{
			FlowDocument?.UndoManager.Redo(commandCount);
		}

		/// <summary>
		/// Default naming used when CreateAction gets no name; a null from the document becomes an
		/// empty name.
		/// </summary>
		protected virtual FlowDocumentItemAction CreateNewAction(IFlowActionTemplate actionTemplate)
		{
			var actionName = GetNextTaskName(actionTemplate);
			return new FlowDocumentItemAction(actionTemplate, actionName ?? string.Empty);
		}

		public virtual void RefreshDiagram(bool needsLayoutRefresh = false){}

		public virtual void SetDiagramColor(){}
		
		/// <summary>
		/// Messages are toggled only when the default actually changes.
		/// </summary>
		public bool ShowActionMessages
		{
			get => DiagramDocument.ShowMessagesDefault;

			set
			{
				if (DiagramDocument.ShowMessagesDefault == value) return;
				
				DiagramDocument.ShowMessagesDefault = value;
				ToggleMessages();
			}
		}

		private bool _UseOrthogonalLlinks;
		/// <summary>
		/// The setter compares against the document default rather than the backing field. On a
		/// change it also switches the Orthogonal flag of every existing map link.
		/// </summary>
		public virtual bool UseOrthogonalLinks
		{
			get => _UseOrthogonalLlinks;
			set
			{
				if (DiagramDocument.OrthogonallinksDefault == value) return;

				_UseOrthogonalLlinks = value;
				DiagramDocument.OrthogonallinksDefault = value;

				if (DiagramDocument is DiagramDocumentModelBase diagramDocument)
					foreach (var mapLinkData in diagramDocument.LinksSource.OfType<MapLinkData>())
						mapLinkData.Orthogonal = value;
			}
		}
		
		/// <summary>
		/// Hiding the editors collapses an open popup editor, whereas ShowEditorsWPF below uses
		/// Hidden instead.
		/// </summary>
		public override bool ShowEditors
		{
			get => base.ShowEditors;

			set
			{
				base.ShowEditors = value;
				
				if(!value && _EditorFormWPF != null)
					_EditorFormWPF.Visibility = Visibility.Collapsed;
				else if(value && _EditorFormWPF != null) 
					_EditorFormWPF.Visibility = Visibility.Visible;
			}
		}
		
		public bool ShowEditorsWPF
		{
			get => base.ShowEditors;

			set
			{
				base.ShowEditors = value;
				
				if(!value && _EditorFormWPF != null)
					_EditorFormWPF.Visibility = Visibility.Hidden;
				else if(value && _EditorFormWPF != null) 
					_EditorFormWPF.Visibility = Visibility.Visible;
			}
		}

		/// <summary>
		/// Freezing also disables the control, so it takes no input while an editor is open.
		/// </summary>
		public override bool IsFrozen
		{
			get => base.IsFrozen;
			set
			{
				base.IsFrozen = value;
				IsEnabled = !value;
			}
		}

		/// <summary>
		/// Parses itemName as a lineage path, and the action must exist in the model data. If the
		/// action has no node control yet, the diagram is told to center on it initially and the
		/// method reports success. Otherwise the node is centered and selected, and in element mode
		/// the named element is focused and added to the selection when found. The method returns
		/// false only for an empty name or an unknown action.
		/// </summary>
		public bool GoToItem(string itemName)
		{
			if (string.IsNullOrEmpty(itemName)) return false;

			var path = new LineagePath(itemName);

			var nodeData =
				(DiagramDocument as DiagramDocumentModelBase)?.SearchNodeByKey(path.ActionName);

			if (nodeData == null)
                return false;

            var node = DiagramDocument.FindFlowNode(path.ActionName);

            if (node == null)
            {
	            var diagram =
		            (DiagramDocument as DiagramDocumentModelBase)?.DiagramControl?.myDiagram;

	            if (diagram != null)
	            {
		            diagram.InitialCenteredNodeData = nodeData;
		            return true;
	            }
            }
			
			DiagramDocument.CenterDiagram(node);
			Selection.Clear();
			Selection.Add(node);
			
			var myDiagram =
				(DiagramDocument as DiagramDocumentModelBase)?.DiagramControl?.myDiagram;

			if (myDiagram != null && node as BaseNodeControl != null)
			{
				myDiagram.SelectedNode = ((BaseNodeControl)node).Node;
			}
			
			if (path.Mode == LineageMode.Element)
			{
				var elementPath = new LineagePath(null, path.ActionName, path.ElementName);

				var elem = node?.GetTreeNode(elementPath.ToString(), false);

				if (elem == null)
				{
					return true;
				}

				elem.Tree.FocusNode(elem);
				Selection.Add(elem);
			}

			return true;
		}

		/// <summary>
		/// Unknown names are skipped. Each node that is found is selected both in the view's
		/// selection and on its underlying diagram node.
		/// </summary>
		public void SelectMultipleNodes(List<string> itemNames)
		{
			Selection.Clear();
            
			var linagePaths = itemNames.Select(itemName => new LineagePath(itemName));
			var selectedNodes = linagePaths
				.Select(path => DiagramDocument.FindFlowNode(path.ActionName))
				.Where(node => node != null);

			foreach (var node in selectedNodes)
			{
				Selection.Add(node);
				
				if (node is BaseNodeControl nodeControl)
				{
					nodeControl.Node.IsSelected = true;
				}
			}
		}

		/// <summary>
		/// Missing keys leave the coordinate at 0; stored values are converted to int.
		/// </summary>
		private Point GetDefaultLocation()
		{
			var mainFormLocation = new Point(0, 0);

			if (JaldaLinContext.Client.UserContext.IndexOfDefault(_EditorLocationX) >= 0)
			{
				var def = JaldaLinContext.Client.UserContext[_EditorLocationX];
				mainFormLocation.X = (int)Convert.ChangeType(def.Value, typeof(int));
			}

			if (JaldaLinContext.Client.UserContext.IndexOfDefault(_EditorLocationY) >= 0)
			{
				var def = JaldaLinContext.Client.UserContext[_EditorLocationY];
				mainFormLocation.Y = (int)Convert.ChangeType(def.Value, typeof(int));
			}

			return mainFormLocation;
		}

		/// <summary>
		/// Keys combine the size prefix with the template name, so "EditorSizeWidth" plus
		/// "Aggregate" gives "EditorSizeWidthAggregate". Missing keys give 0, and negative values
		/// are raised to 0.
		/// </summary>
		private Size GetDefaultSize(FlowDocumentItemAction flowDocumentItemAction)
		{
			var width = 0;
			var height = 0;

			if (JaldaLinContext.Client.UserContext.IndexOfDefault(_EditorSizeWidth + flowDocumentItemAction?.ActionTemplate?.Name) >= 0)
			{
				var def = JaldaLinContext.Client.UserContext[_EditorSizeWidth + flowDocumentItemAction?.ActionTemplate?.Name];
				width = Math.Max(0, Convert.ToInt32(Convert.ChangeType(def.Value, typeof(int))));
			}

			if (JaldaLinContext.Client.UserContext.IndexOfDefault(_EditorSizeHeight + flowDocumentItemAction?.ActionTemplate?.Name) >= 0)
			{
				var def = JaldaLinContext.Client.UserContext[_EditorSizeHeight + flowDocumentItemAction?.ActionTemplate?.Name];
				height = Math.Max(0, Convert.ToInt32(Convert.ChangeType(def.Value, typeof(int))));
			}

			return new Size
			{
				Width = width,
				Height = height
			};
		}

		private void SaveLocation(Point point)
		{
			Deposit(_EditorLocationX, point.X);
			Deposit(_EditorLocationY, point.Y);
		}
		
		private void SaveLocationWPF(int x, int y)
		{
			Deposit(_EditorLocationX, x);
			Deposit(_EditorLocationY, y);
		}

		private void SaveSize(Size size,FlowDocumentItemAction flowDocumentItemAction)
		{
			var height = size.Height;
			var width = size.Width;
			Deposit(_EditorSizeWidth + flowDocumentItemAction?.ActionTemplate?.Name, width);
			Deposit(_EditorSizeHeight + flowDocumentItemAction?.ActionTemplate?.Name, height);
		}
		
		private void SaveSizeWPF(int width, int height, FlowDocumentItemAction flowDocumentItemAction)
		{
			Deposit(_EditorSizeWidth + flowDocumentItemAction?.ActionTemplate?.Name, width);
			Deposit(_EditorSizeHeight + flowDocumentItemAction?.ActionTemplate?.Name, height);
		}

		/// <summary>
		/// Stores any non-null value in its string form. Null values are not written, so the
		/// previous default stays.
		/// </summary>
		private void Deposit(string token, object value)
		{
			if (value != null)
				JaldaLinContext.Client.UserContext.DepositDefault(token, value.ToString());
		}

		/// <summary>
		/// Returns null when the token has no stored default.
		/// </summary>
		private string Retrieve(string token)
		{
			return JaldaLinContext.Client.UserContext.IndexOfDefault(token) >= 0 ? JaldaLinContext.Client.UserContext[token].Value : null;
		}
		/// <summary>
		/// For a maximized window the restore bounds are saved, so the next open gets the
		/// normal-size placement rather than the full screen; the window state itself is saved too.
		/// Coordinates are truncated to int.
		/// </summary>
		protected void SaveEditorLocationDimensionsWPF()
		{
			if (_EditorFormWPF == null) return;
			Deposit(_EditorState, _EditorFormWPF.WindowState.ToString());
			if(_EditorFormWPF.WindowState == WindowState.Maximized)
				SaveLocationWPF((int)_EditorFormWPF.RestoreBounds.Left, (int)_EditorFormWPF.RestoreBounds.Top);
			else
				SaveLocationWPF((int)_EditorFormWPF.Left, (int)_EditorFormWPF.Top);
			if (_EditorFormWPF.WindowState == WindowState.Maximized)
				SaveSizeWPF((int)_EditorFormWPF.RestoreBounds.Size.Width, (int)_EditorFormWPF.RestoreBounds.Size.Height, _EditorFormWPF.TaskItem);
			else
				SaveSizeWPF((int) _EditorFormWPF.Width, (int) _EditorFormWPF.Height, _EditorFormWPF.TaskItem);
		}

		/// <summary>
		/// Uses the same saving scheme as SaveEditorLocationDimensionsWPF, except that the
		/// normal-state location comes from transforming the form's origin relative to this view.
		/// </summary>
		protected void SaveEditorLocationDimensions()
		{
			if (_EditorFormWPF == null) return;
			Deposit(_EditorState, _EditorFormWPF.WindowState.ToString());
			var pointForEditorReference = _EditorFormWPF.TransformToAncestor(this).Transform(new Point(0, 0));
			var rectangle = new Point((int)pointForEditorReference.X, (int)pointForEditorReference.Y);
			var restoreRectanlge = new Point((int)_EditorFormWPF.RestoreBounds.Location.X,
				(int)_EditorFormWPF.RestoreBounds.Location.Y);
			Point edtLocation = _EditorFormWPF.WindowState == WindowState.Maximized ? restoreRectanlge : rectangle;
			SaveLocation(edtLocation);
			var restoreRectangeSize = new Size((int)_EditorFormWPF.RestoreBounds.Size.Width,
				(int)_EditorFormWPF.RestoreBounds.Size.Height);
			var edtSize = new Size((int)_EditorFormWPF.Width, (int)_EditorFormWPF.Height);
			Size edtSizeGetSize = _EditorFormWPF.WindowState == WindowState.Maximized
				? restoreRectangeSize
				: edtSize;
			SaveSize(edtSizeGetSize, _EditorFormWPF.TaskItem);
		}

		protected override void DoInternalDrop(EventArgs e)
		{
			base.DoInternalDrop(e);
		}

		/// <summary>
		/// Expands every collapsible object inside one model transaction, with observation and
		/// document updates paused and each object suspending its own updates while it expands.
		/// With raiseChange, the pause ends and the expanded nodes' bounds are raised. In every
		/// case, finally restores the saved observing state and commits the transaction.
		/// </summary>
		public override void ExpandAll(bool raiseChange = true)
		{
			(DiagramDocument as DiagramDocumentModelBase)?.StartTransaction("ExpandAll");

			bool isObserving = DiagramDocument.IsObserving;
			DiagramDocument.SuspendFlowDocumentUpdates = true;
			
			try
			{
				DiagramDocument.IsObserving = false;

				List<IFlowNode> expandedNodes = new List<IFlowNode>();

				foreach(var goObject in DiagramDocument.GetObjects())
				{
					if(goObject is ICollapsible c)
					{
						goObject.SuspendsUpdates = true;
						c.Expand();
						expandedNodes.Add(goObject as IFlowNode);
						goObject.SuspendsUpdates = false;
					}
				}

				if(raiseChange)
				{
					DiagramDocument.SuspendFlowDocumentUpdates = false;
					DiagramDocument.IsObserving = isObserving;
					DiagramDocument.RaiseBoundsChanged(expandedNodes);
				}
			}
			finally {
				DiagramDocument.SuspendFlowDocumentUpdates = false;
				DiagramDocument.IsObserving = isObserving;

				(DiagramDocument as DiagramDocumentModelBase)?.CommitTransaction("ExpandAll");
			}
		}
		
		/// <summary>
		/// Works like ExpandAll, but always raises the collapsed nodes' bounds.
		/// </summary>
		public override void CollapseAll()
		{
			(DiagramDocument as DiagramDocumentModelBase)?.StartTransaction("CollapseAll");

			bool isObserving = DiagramDocument.IsObserving;
			DiagramDocument.SuspendFlowDocumentUpdates = true;
            
			try {
				DiagramDocument.IsObserving = false;
				List<IFlowNode> collapsedNodes = new List<IFlowNode>();
				foreach(var goObject in DiagramDocument.GetObjects())
				{
					if(goObject is ICollapsible c)
					{
						goObject.SuspendsUpdates = true;
						c.Collapse();
						collapsedNodes.Add(goObject as IFlowNode);
						goObject.SuspendsUpdates = false;
					}
				}
				DiagramDocument.SuspendFlowDocumentUpdates = false;
				DiagramDocument.IsObserving = isObserving;
				DiagramDocument.RaiseBoundsChanged(collapsedNodes);
			}
			finally {
				DiagramDocument.SuspendFlowDocumentUpdates = false;
				DiagramDocument.IsObserving = isObserving;
				(DiagramDocument as DiagramDocumentModelBase)?.CommitTransaction("CollapseAll");
			}
		}

		/// <summary>
		/// Applies only to the Aggregate template: each layout field whose aggregate function is
		/// None gets Concatenate before the editor opens. Every field is cast to
		/// AggregateMapperField.
		/// </summary>
		private void ApplyDefaultValueForAggregateTransformation(FlowDocumentItemAction flowDocumentItemAction)
		{
			LayoutFieldList fields = null;

			if (flowDocumentItemAction.ActionTemplateName.Equals("Aggregate"))
			{
				fields = (flowDocumentItemAction.ItemData as DataflowItemDataAggregate)?.Layout?.Fields;
			}
			
			if (fields is {Count: > 0})
			{
				foreach (AggregateMapperField field in fields)
				{
					if (field.AggregateFunction == AggregateMapFunctionType.None)
						field.AggregateFunction = AggregateMapFunctionType.Concatenate;
				}
			}
		}

		/// <summary>
		/// Runs updateAction with _suppressRefresh set, then clears the flag and refreshes the
		/// diagram once, also when the action throws.
		/// </summary>
		public void BatchUpdateProperties(Action updateAction)
		{
			_suppressRefresh = true;
			try
			{
				updateAction();
			}
			finally
			{
				_suppressRefresh = false;

				DiagramDocument.RefreshDiagram(false);
			}
		}

		/// <summary>
		/// Set only while BatchUpdateProperties runs its action.
		/// </summary>
		protected bool _suppressRefresh = false;
	}
}
