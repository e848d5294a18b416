/*
 * A tree view that lists the code snippets for the provider of the currently selected query editor
 * and inserts a snippet into that editor on double-click. The constructor subscribes to the IDE
 * manager's document selection and creation events. It also hooks each new query editor's
 * DbInfoChanged, so a change of provider refreshes the list. Assigning ProviderType rebuilds the
 * tree from SnippetManager: one root node named after the provider, with a SnippetNode child for
 * each snippet. The tree hides itself whenever the selected document is not a query editor.
 */
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.QueryEditor.Controls.SqlEditor;
using Selmerel.IDE;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;


namespace Selmerel.QueryEditor
{
	public class SnippetTree : TreeViewWPF
	{
		private DataProviderType _ProviderType;

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public DataProviderType ProviderType
		{
			get => _ProviderType;
			set
			{
				// Rebuilding is skipped only when the provider is unchanged and the tree is
				// already filled. The first assignment therefore fills the tree even if the value
				// equals the default.
				if (_ProviderType == value && Nodes.Count != 0)
					return;

				_ProviderType = value;
				FillSnippets();
			}
		}

		public SnippetTree()
		{
			MouseDoubleClick += SnippetTree_DoubleClick;
			IdeManager.Instance.SelectedDocumentChanged += _IdeManager_SelectedDocumentChanged;
			IdeManager.Instance.DocumentCreated += IdeManager_DocumentCreated;
		}


		private void SnippetTree_ItemDrag(object sender, EventArgs e)
		{
		}

		private void SnippetTree_DoubleClick(object sender, EventArgs e)
		{
			// Acts only when a query editor is active and the selection is a snippet leaf, not the
			// provider root node.
			if (!(IdeManager.Instance.SelectedDocument is DocumentWindowQueryEditorWPF))
				return;

			if (SelectedNode == null || !(SelectedNode is SnippetNode))
				return;

			SnippetNode snippetNode = SelectedNode as SnippetNode;
			(IdeManager.Instance.SelectedDocument as DocumentWindowQueryEditorWPF).SqlEditor.ActivateSnippet(snippetNode.CodeSnippet);
		}

		private void IdeManager_DocumentCreated(object sender, DocumentWindowsEventArgs e)
		{
			// The handler reads the provider from the currently selected document, not from the
			// editor that raised the event.
			if (e.Window is DocumentWindowQueryEditorWPF editor)
				editor.DbInfoChanged += SnippetTree_ProviderTypeChanged;
		}

		private void SnippetTree_ProviderTypeChanged(object sender, EventArgs e)
		{
			if (IdeManager.Instance.SelectedDocument is DocumentWindowQueryEditorWPF)
				ProviderType = (IdeManager.Instance.SelectedDocument as DocumentWindowQueryEditorWPF).ProviderType;
		}

		private void _IdeManager_SelectedDocumentChanged(object sender, DocumentWindowsEventArgs e)
		{
			if (IdeManager.Instance.SelectedDocument is DocumentWindowQueryEditorWPF)
			{
				DocumentWindowQueryEditorWPF editor = (DocumentWindowQueryEditorWPF)IdeManager.Instance.SelectedDocument;
				// Besides hooking the editor's provider changes, this copies the editor's current
				// provider so the tree matches it immediately.
				editor.DbInfoChanged += editor_ProviderTypeChanged;
				ProviderType = editor.ProviderType;
				Visibility = Visibility.Visible;
			}
			else
				Visibility = Visibility.Hidden;
		}

		/// <summary>
		/// Set ConnectionType of this editor, after changing DbInfo in editor
		/// </summary>
		private void editor_ProviderTypeChanged(object sender, EventArgs e)
		{
			if (IdeManager.Instance.SelectedDocument is DocumentWindowQueryEditorWPF)
			{
				DocumentWindowQueryEditorWPF editor = (DocumentWindowQueryEditorWPF)IdeManager.Instance.SelectedDocument;
				ProviderType = editor.ProviderType;
				Visibility = Visibility.Visible;
			}
			else
				Visibility = Visibility.Hidden;
		}

		/// <summary>
		/// Show available snippets for active SQL editor.
		/// </summary>
		private void FillSnippets()
		{
			// The image list is rebuilt and all items are cleared on every fill. Stale nodes from
			// the previous provider never remain.
			SetImages();

			Items.Clear();
			TreeViewNode node = new TreeViewNode(
				EnumProcessor.GetDescription(typeof(DataProviderType), ProviderType));
			Items.Add(node);

			// A provider with no snippet entry yields a root node with no children.
			if (SnippetManager.Instance.ContainsKey(ProviderType))
			{
				foreach (QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.ICodeSnippet snippet in SnippetManager.Instance[ProviderType])
				{
					// SnippetNode needs the concrete CodeSnippet type. Any other ICodeSnippet
					// implementation would throw InvalidCastException here.
					QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.CodeSnippet curSnippet =
						(QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.CodeSnippet)snippet;
					node.Items.Add(new SnippetNode(curSnippet));
				}
			}

			node.IsExpanded = true;
		}

		private void SetImages()
		{
			//Editor Snippet Images

			ImageList.Images = CreateImageList();
		}

		private Dictionary<string, object> CreateImageList() =>
			new Dictionary<string, object>
			{
				{ "Snippet", WindowsControls.IconManager.GetImage("Snippet16") }
			};
	}

	/// <summary>
	/// A tree node that carries one snippet, showing its shortcut as the header and its description
	/// as the tooltip. The editor's drop handler also checks for this type.
	/// </summary>
	internal class SnippetNode : TreeViewNode
	{
		public QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.CodeSnippet CodeSnippet { get; set; }

		public SnippetNode(QuaneniaSoftware.Windows.Controls.SyntaxEditor.IntelliPrompt.Implementation.CodeSnippet snippet)
		{
			CodeSnippet = snippet;
			HeaderText = snippet.Shortcut;
			ToolTip = snippet.Description;
		}
	}
}
