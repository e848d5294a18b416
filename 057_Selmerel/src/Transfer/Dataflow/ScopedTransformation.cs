/*
 * Describes one transformation that runs inside a scoped passthru container and is attached to a
 * part of the container's tree. SetPaths resolves the anchor and scope from the bound chain item,
 * records where the transformation's output sits in the passthru meta, and decides whether that
 * output is a single referenced object or a child collection. BuildMeta then inserts the output
 * meta at that place, and GetPassthruPath maps a path that starts with the action name onto it. At
 * run time Process hands mapped data to the chain item's map groups, or walks referenced and child
 * objects until mapped data is found.
 */
using Selmerel.Core;
using Selmerel.Localization;
using System.Linq;
using System.Xml.Serialization;

namespace Selmerel.Transfer.Dataflow
{
	public class ScopedTransformation
	{
		public string ActionName;
		/// <summary>
		/// 1) The path which anchors the scope of the all transformations under the OutboundPassThruMeta node
		/// </summary>
		public string Anchor;
		public string NameInPassthru;

		/// <summary>
		/// Set by SetPaths; both BuildMeta and GetPassthruPath depend on it.
		/// </summary>
		[XmlIgnore]
		private ObjectPath ParentPathInPassthru;

		[XmlIgnore]
		public ObjectPath PathInPassthru;

		/// <summary>
		/// 2) transformation scope is filtering
		/// </summary>
		[XmlIgnore]
		public string Scope;

		public ScopedTransformation()
		{
            
        }

        public ScopedTransformation(string actionName)
        {
	        ActionName = actionName;
        }

        [XmlIgnore]
		public FlowDocumentItemAction Action { get; set; }

		DataflowChainItemBase _ChainItem;

		[XmlIgnore]
		internal DataflowChainItemBase ChainItem
		{
			get
			{
				return _ChainItem;
			}
			set
			{
				_ChainItem = value;
				// Assigning a chain item also replaces Action with the chain item's action;
				// assigning null leaves Action unchanged.
				if (_ChainItem != null)
				{
					Action = _ChainItem.Action;
				}
			}
		}


		/// <summary>
		/// Null when the action's item data does not implement ISupportsScope.
		/// </summary>
		public ISupportsScope Query => Action.ItemData as ISupportsScope;

		/// <summary>
		/// if the scope is singleInstance, only one record will be passed in the passthru
		/// </summary>
		public bool IsSingleInstance { get; set; }

		public string GetPassthruPath(string originalPath)
		{
			// For example an original path "Lookup.Name" with the parent path "Root.Orders" and
			// NameInPassthru "$$Lookup" gives "Root.Orders.$$Lookup.Name"; a path with no nodes
			// after the first gives only the passthru path itself.
			var passthruPath = new ObjectPath(ParentPathInPassthru, NameInPassthru);
			var originalNodes = originalPath.Split('.');
			var pathRest = originalNodes.ToDelimitedString(".", 1);
			if (!string.IsNullOrWhiteSpace(pathRest))
			{
				return $"{passthruPath}.{pathRest}";
			}
			return passthruPath.ToString();
		}

		/// <summary>
		/// Tasks come from the shared task pool and carry the original data, not the unwrapped
		/// referenced object.
		/// </summary>
		IFlowPipelineTask CreateTask(IDataObject data, int mapGroup)
		{
			var task = ChainItem.SharedResources.TaskPool.Take(ChainItem);
			task.Processed = data;
			task.MapGroupIndex = mapGroup;
			return task;
		}

		internal void Process(IDataObject data)
		{
			// A SimpleWrapperObject is unwrapped to its first referenced object before map groups
			// are looked up.
			var referenced = data is SimpleWrapperObject ? data.GetReferenced(0) : data;

			var groups = ChainItem.GetMapGroupIndexes(referenced).ToArray(); //this will process main group and any mapGroups

			// Mapped data goes to its groups; unmapped data passes through to referenced and child objects.
			if (groups.Length > 0)
			{ //if anything is mapped process  first then children groups
				foreach (var i in groups)
				{
					var task = CreateTask(data, i);
					ChainItem.Process(task);
				}
			}
			else
			{
				//if not mapped we have to pass through anything that is in the if/else.
				for (var i = 0; i < referenced.Meta.Referenced.Count; i++)
				{
					if (!referenced.IsReferencedNull(i))
						Process(referenced.GetReferenced(i));
				}
				for (var i = 0; i < referenced.Meta.Children.Count; i++)
				{
					var elems = referenced.GetChild(i);
					foreach (IDataObject elem in elems)
					{
						Process(elem);
					}
				}
			}
		}

		/// <summary>
		/// SetPaths must run first, since it sets ParentPathInPassthru and IsSingleInstance, which
		/// decide where the new meta goes.
		/// </summary>
		internal void BuildMeta(MetaObject meta)
		{
			var newOut = SetPaths(meta);

			newOut.Parent = ParentPathInPassthru.Meta;
			if (IsSingleInstance)
				ParentPathInPassthru.Meta.Referenced.Add(newOut);
			else
				ParentPathInPassthru.Meta.Children.Add(newOut);
			PathInPassthru = new ObjectPath(ParentPathInPassthru, NameInPassthru);
		}

		internal MetaObject SetPaths(IMetaObject meta)
		{
			// The "$$" prefix becomes the node name of this output inside the passthru tree.
			string actionName = "$$" + ActionName;

			MetaObject out1 = MetaObjectBuilder.Build(Action.OutboundMeta, actionName);
			if (ChainItem != null)
			{
				var anchor = ChainItem.GetMultiGroupAnchor(false);
				// With no multi-group anchor, the output meta is returned before Anchor, Scope or
				// the passthru paths are set.
				if (anchor == null)
					return out1;

				Anchor = anchor.ToStringWithoutDefault();
				// The first node is replaced with the passthru meta's name so both paths resolve
				// against that meta.
				Anchor = Anchor.ReplaceNode(0, meta.Name);

				if (!string.IsNullOrWhiteSpace(ChainItem.TransformationScope))
				{
					this.Scope = ChainItem.TransformationScope;
					this.Scope = this.Scope.ReplaceNode(0, meta.Name);
				}
				else
				{
					this.Scope = Anchor; //default to entire tree
				}
			}

			var parentPath = new ObjectPath(Scope);
			parentPath.SetName(0, meta.Name);
			parentPath.Validate(meta);
			ParentPathInPassthru = parentPath;
			NameInPassthru = actionName;

			IsSingleInstance = GetIsSingleInstance(meta);
			return (out1);
		}

		private bool GetIsSingleInstance(IMetaObject meta)
		{
			var outputCount = Query.OutputCount;

			// A missing scope or anchor always yields a single instance.
			if (string.IsNullOrWhiteSpace(Scope) || string.IsNullOrWhiteSpace(Anchor))
				return true;

			if (Scope == Anchor)
				return outputCount == ScopedTransformationOutputCount.ZeroOrOnePerSource || outputCount == ScopedTransformationOutputCount.ZeroOrOnePerAnchor;

			var queryScoped = new ObjectPath(this.Scope);
			queryScoped.Validate(meta);

			var queryAnchor = new ObjectPath(Anchor);
			queryAnchor.Validate(meta);

			// A scope above the anchor accepts both one-per-source and one-per-anchor counts,
			// unless queryAnchor.HasChildNode reports a node at the scope's node count, in which
			// case only ZeroOrOnePerAnchor counts as single. A scope that is neither the anchor
			// nor its ancestor throws.
			if (queryScoped.IsAncestorOf(queryAnchor))
			{
				if (queryAnchor.HasChildNode(queryScoped.Count)) //the selected objet is this actions
					return outputCount == ScopedTransformationOutputCount.ZeroOrOnePerAnchor;
				return outputCount == ScopedTransformationOutputCount.ZeroOrOnePerSource || outputCount == ScopedTransformationOutputCount.ZeroOrOnePerAnchor;
			}

			var anchorDisplayName = DataflowItemDataScopedContainer.GetDisplayName(Anchor);
			throw new TransferException(string.Format(Localizable.Messages.ScopeForTransformationP0MustBeP1OrItsAncestor.Text, Action.DisplayName, anchorDisplayName));
		}
	}
}
