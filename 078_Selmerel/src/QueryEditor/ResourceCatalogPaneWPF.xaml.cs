/*
 * Hosts a resource catalog tree inside an expandable browser pane defined in the control's markup.
 * Its events and IsExpanded, Text and ScriptLabel pass straight through to BrowserPane.
 * AddDataSource creates the tree, puts it in the pane and starts loading the catalog, and
 * refreshes the tree reports are awaited with errors shown to the user.
 */
using Selmerel.BaseControls;
using Selmerel.BaseControls.IDE;
using Selmerel.Core;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace Selmerel.QueryEditor
{
	public partial class ResourceCatalogPaneWPF : BaseUserControlWPF, IDataSourcePane
	{
		private ResourceCatalogTreeWPF _tree;

		public ResourceCatalogTreeWPF Tree
		{
			get
			{
				return _tree;
			}
			set
			{
				_tree = value;
			}
		}

		public event DataSourceBrowserPaneBaseWPF.ButtonClicked RaiseEventOnTileSelected
		{
			// Handlers attach directly to BrowserPane, so the pane raises them itself and this
			// control holds no subscriber list.
			add
			{
				BrowserPane.RaiseEventOnTileSelected += value;
			}
			remove
			{
				BrowserPane.RaiseEventOnTileSelected -= value;
			}
		}

		public event DataSourceBrowserPaneBaseWPF.ButtonClicked RaiseEventOnCollapseTile
		{
			add
			{
				BrowserPane.RaiseEventOnCollapseTile += value;
			}
			remove
			{
				BrowserPane.RaiseEventOnCollapseTile -= value;
			}
		}

		public bool IsExpanded
		{
			get
			{
				return BrowserPane.IsExpanded;
			}
			set
			{
				BrowserPane.IsExpanded = value;
			}
		}

		public string Text
		{
			get
			{
				return BrowserPane.Text;
			}
			set
			{
				BrowserPane.Text = value;
			}
		}

		public string ScriptLabel
		{
			get
			{
				return BrowserPane.ScriptLabel;
			}
			set
			{
				BrowserPane.ScriptLabel = value;
			}
		}

		public IEnumerable<ResourceCatalogArtifact> Artifacts { get; set; }

		public ResourceCatalogPaneWPF()
		{
			InitializeComponent();
			InitializeEvents();
		}

		private void InitializeEvents()
		{
			BrowserPane.Click += new EventHandler(BrowserPane.ToolboxTile_Click);
		}

		public void AddTree()
		{
		}

		public void RemoveTree()
		{
			BrowserPane.IsExpanded = false;
		}

		public void AddDataSource()
		{
			// Each call replaces Tree with a new instance. The refresh handler is attached before
			// InitializeCatalogTree, so a refresh raised during initialization is still handled.
			Tree = new ResourceCatalogTreeWPF();
			Tree.ExpandAll();
			BrowserPane.expander.Content = Tree;
			Tree.OnRefresh += TreeOnRefresh;
			Tree.InitializeCatalogTree();
		}

		private async void TreeOnRefresh(object sender, EventArgs e)
		{
			// As an async void handler, any exception left uncaught here could not be observed by
			// the caller, so failures are caught and shown in an error box.
			try
			{
				await Tree.RefreshAsync();
			}
			catch (Exception ex)
			{
				InfoBoxWPF.ShowError(ex);
			}
		}
	}
}
