/*
 * Shared base for data model sync commands. It finds the docked load settings browser by its
 * window name, turns the tree selection into entity tables and names, and redraws the mapping view
 * after a change. Enablement requires a tree with nodes unless a subclass overrides it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
	public abstract class DataModelSyncMapCommandMapBase : CommandBase
	{
		protected DataModelSyncMapCommandMapBase()
		{
			Category = "DbBrowser2";
		}

		private LoadSettingsBrowserControl _loadSettingsBrowser;

		public DataModelSyncSetting Sync { get; set; }

		/// <summary>
		/// Always looks up the docked window afresh, whereas LoadSettingsBrowser prefers the cached
		/// field.
		/// </summary>
		public LoadSettingsBrowserControl LsBrowserControl =>
			IdeManager.GetDockableWindowInnerControl("LoadSettingsBrowser") as LoadSettingsBrowserControl;

		/// <summary>
		/// Checks the Sync property, not the browser's setting. It is false when Sync is null or no
		/// selected entity has a source entity.
		/// </summary>
		public bool MappingExists
		{
			get
			{
				var nodes = GetSelectedNodes().ToList();
				return Sync != null && Sync.Entities.Any(s => nodes.Select(n => n.Name).Contains(s.Name) && s.SourceEntity != null);
			}
		}

		/// <summary>
		/// Names of the selected tables. A name can appear more than once when several nodes of one
		/// entity are selected.
		/// </summary>
		public List<string> SelectedNodes => GetSelectedNodes().ToList().Select(s => s.Name).ToList();

		public override bool Enabled => LoadSettingsBrowser?.Tree?.Nodes.Count > 0;

		public override bool PopupEnabled => LoadSettingsBrowser?.Tree?.Nodes.Count > 0;

		public LoadSettingsBrowserControl LoadSettingsBrowser =>
			_loadSettingsBrowser ?? IdeManager.GetDockableWindowInnerControl("LoadSettingsBrowser") as LoadSettingsBrowserControl;

		/// <summary>
		/// Table nodes add their own table and field nodes add the table of their parent. For
		/// example, selecting table Order plus two of its fields yields Order three times. Any
		/// other node type is ignored.
		/// </summary>
		public List<IDbMetaObject> GetSelectedNodes()
		{
			List<IDbMetaObject> dbMetaObjects = new List<IDbMetaObject>();
			foreach (object selectedNode in LoadSettingsBrowser.Tree.SelectedNodesCollection)
			{
				if (selectedNode is EntityNode tableNode)
				{
					dbMetaObjects.Add(tableNode.Table);
					continue;
				}

				if (selectedNode is ElementNode fieldNode)
				{
					// Assumes a field node's parent is always an entity node. Any other parent
					// throws InvalidCastException.
					dbMetaObjects.Add(((EntityNode)fieldNode.Parent).Table);
				}
			}

			return dbMetaObjects;
		}

		/// <summary>
		/// Shows the entity of the selected node in the mapping control, using the parent's text
		/// when a field is selected. Nodes are then redrawn and command enablement is recalculated.
		/// An empty name leaves the mapping control as it is.
		/// </summary>
		public void RefreshMappingControl()
		{
			var entityName = LoadSettingsBrowser.SelectedNode is ElementNode elementNode
											 ? LoadSettingsBrowser.SelectedNode.Parent.Text
											 : LoadSettingsBrowser.SelectedNodeText;

			if (!string.IsNullOrEmpty(entityName))
			{
				LoadSettingsBrowser.SyncMapControl.SetEntity(entityName);
			}

			LoadSettingsBrowser.ReDrawNodes();
			LoadSettingsBrowser.RefreshEnabledDisabled();
		}
	}
}
