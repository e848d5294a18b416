/*
 * Edits a flow document's actions, field maps and links, and records each edit as items in a
 * FlowDocumentTransaction that is then passed to ApplyChanges, passed to NotifyObservers, or left
 * to the caller. Replacing an action goes through the private Update, which swaps the action into
 * Actions and then calls UpdateOrRemoveDependents to drop maps and links that no longer fit the
 * new action. Automapping asks an AutoMapper for field pairs and checks source paths against
 * Interpreter.Context and destination paths against InboundInterpreter.Context, the same split
 * used by the group-copy methods. Other members copy layouts with their maps, retarget shared
 * resource paths, set database tenants and refresh shared actions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.RulesEngine;

namespace Selmerel.Transfer

{
	public abstract partial class FlowDocument
	{
		/// <summary>
		/// Sets IsInput on each output field of the action's outbound layout, so those fields also
		/// act as inputs. Fields that are not outputs keep their IsInput value.
		/// </summary>
		static void FixInboundPortsOfOutboundMeta(FlowDocumentItemAction actionToInsert)
		{
			// The as-cast yields null both when OutboundMeta is null and when its Elements are not
			// a LayoutFieldList, and either case exits below.
			var actionMeta = actionToInsert.OutboundMeta?.Elements as LayoutFieldList;

			if (actionMeta == null)
			{
				return;
			}

			foreach (BaseField field in actionMeta)
			{
				if (!field.IsOutput) continue;
				field.IsInput = true;
			}
		}

		/// <summary>
		/// Resolves the path against the top action's display meta if it has one. Otherwise it uses
		/// the inbound context when the action has no outbound meta and the outbound context when
		/// it does. The returned path is validated, so its Meta is resolved.
		/// </summary>
		private ObjectPath GetLayoutToCopy(string objectPath)
		{
			var path = new ObjectPath(objectPath);
			var action = Actions[path.TopMetaName];
			var displayMeta = action.ItemData.GetDisplayMeta();

			if (displayMeta != null)
			{
				path.Validate(displayMeta);
			}
			else
			{
				var context = action.OutboundMeta == null ? InboundInterpreter.Context : Interpreter.Context;
				path.Validate(context);
			}

			return path;
		}

		/// <summary>
		/// Forwards the meta that the already validated start path resolves to.
		/// </summary>
		private ObjectPath CreateObject(ObjectPath start, FlowDocumentTransaction transaction, ObjectPath end, bool isChild)
		{
			var sourceMeta = start.Meta;
			return CreateObject(sourceMeta, transaction, end, isChild);
		}

		/// <summary>
		/// Works on a clone of the destination's top action, so the entry still held in Actions
		/// stays unchanged and Update records it as the before state. Example: end "A.Orders" and a
		/// new object named "Item" return "A.Orders.Item", with children allowed.
		/// </summary>
		private ObjectPath CreateObject(IMetaObject sourceMeta, FlowDocumentTransaction transaction, ObjectPath end, bool isChild)
		{
			var actionAt = Actions[end.NonDefaultTopMetaName];
			var cloneOfActionAt = actionAt.Clone();
			var objectInLayout = ((ICanAddMember)cloneOfActionAt.ItemData).AddObject(end.ToStringWithoutDefault(), sourceMeta, new AddObjectOptions{ IsCollection = isChild, IsRecursive = true });

			// Commits the clone, which replaces the action and rechecks its maps and links within
			// the caller's transaction.
			Update(transaction, cloneOfActionAt);

			return new ObjectPath($"{end}.{objectInLayout.Name}") { AllowChildren = true };
		}

		/// <summary>
		/// Works on a copy of the action and returns before any change when the item data refuses
		/// object edits at this path. A header removal empties the layout and leaves the layout
		/// object in place. It only does so for dataflow item data with layouts, and any other
		/// header case still commits the unchanged copy.
		/// </summary>
		public void RemoveObject(string objectPath, bool isHeader)
		{
			var path = new ObjectPath(objectPath);
			var action = Actions[path.TopMetaName];
			var transaction = new FlowDocumentTransaction{ Description = string.Format(Localizable.Strings.RemoveObjectP0, objectPath) };
			var actionAfter = new FlowDocumentItemAction(action);

			if (!actionAfter.ItemData.CanAddRemoveObjects(objectPath)) return;

			if (isHeader)
			{
				if (actionAfter.ItemData is Selmerel.Transfer.Dataflow.DataflowItemDataWithLayout dataFlowItemDataWithLayout)
				{
					RemoveAllLayout(objectPath, dataFlowItemDataWithLayout);
				}
			}
			else
			{
				((ICanAddMember)actionAfter.ItemData).RemoveObject(objectPath);
			};

			// Update replaces the action and prunes its dependents, and ApplyChanges then applies
			// the whole transaction.
			Update(transaction, actionAfter);
			ApplyChanges(transaction);
		}

		/// <summary>
		/// Empties the layout's fields, referenced objects and children. The layout object itself
		/// stays where it is.
		/// </summary>
		private static void RemoveAllLayout(string objectPath,  Selmerel.Transfer.Dataflow.DataflowItemDataWithLayout itemDataWithLayout)
		{
			var layoutToBeDeleted = itemDataWithLayout.GetLayout(objectPath);
			layoutToBeDeleted.ClearFields();
			layoutToBeDeleted.Referenced.Clear();
			layoutToBeDeleted.Children.Clear();
		}

        /// <summary>
        /// Sets the link type, adds the map to Maps and records the addition in the caller's
        /// transaction. Nothing is applied or notified here.
        /// </summary>
        private void AddLinkMap(FlowDocumentItemMap map, FlowDocumentTransaction transaction, MapType mapType)
        {
            map.MapLinkType = mapType;
            Maps.Add(map);
            transaction.Items.Add(map, TransactionActionType.Add);
        }

		/// <summary>
		/// Builds any missing paths first. When layout creation is on, it creates the destination
		/// layout before mapping, so matching can find the new fields.
		/// </summary>
		public void AutoMap(AutoMapProperties prop)
		{
			if (prop.SourcePath == null || prop.DestinationPath == null)
			{
				prop.CreatePaths(MapStartMeta, MapEndMeta);
			}
			if (prop.AutoCreateLayout)
			{
				// The first node of the destination string names the action that owns the
				// destination layout.
				var action = Actions[prop.Destination.GetFirstNode()];
				AutoCreateLayout(prop.SourcePath.Meta, action, prop.DestinationPath, true, true);
			}

			// Blocks until the asynchronous mapping finishes. Task.Run keeps its continuations off
			// the caller's synchronization context.
			var maps = Task.Run(() => DoAutoMap(prop)).GetAwaiter().GetResult();

			// The maps are added directly, without a transaction or an observer notification.
			Maps.AddRange(maps);
		}

        public void AutoMap(string sourcePath, string destinationPath, bool autoCreateLayout = false, bool validateMapPaths = true, AutoMapperMatchType autoMapperMatchType = AutoMapperMatchType.FuzzyMatch)
        {
            var autoMapProperties = new AutoMapProperties
            {
                Source = sourcePath,
                Destination = destinationPath,
                AutoCreateLayout = autoCreateLayout,
                ValidatePaths = validateMapPaths,
                MatchType = autoMapperMatchType
            };

            // The paths are already set here, so the other overload skips its own CreatePaths
            // call.
            autoMapProperties.CreatePaths(MapStartMeta, MapEndMeta);

            AutoMap(autoMapProperties);
        }

        /// <summary>
        /// Returns the candidate maps without adding them to Maps, so the caller decides what to
        /// keep.
        /// </summary>
        public async Task<FlowDocumentItemMap[]> CancellableAutoMap(AutoMapProperties autoMapProperties, CancellationTokenSource cancellationToken = null)
		{
			var maps = await DoAutoMap(autoMapProperties, cancellationToken);
			return maps;
		}

		/// <summary>
		/// Turns each pair found by the AutoMapper into a map. When validation is off, the raw
		/// paths are used unchecked. Otherwise a pair is kept only if the source is readable, the
		/// sink is writeable and no existing map ends at the sink. Only Maps is checked, not maps
		/// collected earlier in this run.
		/// </summary>
		public async Task<FlowDocumentItemMap[]> DoAutoMap(AutoMapProperties prop, CancellationTokenSource cancellationToken = null)
		{
            List<FlowDocumentItemMap> toReturn = new List<FlowDocumentItemMap>();
			var autoMapper = new AutoMapper(prop.MatchType) { CheckRecursion = prop.CheckRecursion };

            if (prop.MatchType == AutoMapperMatchType.AiMatch)
            {
                // Only AI matching uses preview rows from the source action.
                autoMapper.SourceData = GetSourceData(prop.SourcePath.NonDefaultTopMetaName);
            }
			
			var directMappers = await autoMapper.Build(prop.SourcePath, prop.DestinationPath, cancellationToken);
			
			foreach (DirectFieldMapper mapper in directMappers)
			{
				if (!prop.ValidatePaths) 
				{
					var map = new FlowDocumentItemMap(mapper.SourceFieldPath, mapper.DestinationFieldPath, MapType.Data);
					toReturn.Add(map);
					continue;
				}
				var source = new ObjectPath(mapper.SourceFieldPath);
				source.Validate(Interpreter.Context);

				var sink = new ObjectPath(mapper.DestinationFieldPath);
				sink.Validate(InboundInterpreter.Context);

				if (OKToMap(source, sink))
				{
					var map = new FlowDocumentItemMap(source.ToStringWithoutDefault(), sink.ToStringWithoutDefault(), MapType.Data);
					toReturn.Add(map);
				}
				else if (IsReadWritable(source, sink) && IsDestAlreadyMapped(sink))
				{
					ObjectPath parentOfSink = sink.GetPathWithoutElement();
					int elementNumber = 1;
					// The counter runs from 1 up to one less than the parent's element count. When
					// the sink has no Meta, no sibling is tried and the pair is dropped.
					while (sink.Meta != null && elementNumber < sink.Meta.Elements.Count)
					{
						ObjectPath newSink = new ObjectPath(parentOfSink, sink.GetElement().Name + $"_{elementNumber++}");
						newSink.Validate(InboundInterpreter.Context);

						if (OKToMap(source, newSink))
						{
							var map = new FlowDocumentItemMap(source.ToStringWithoutDefault(), newSink.ToStringWithoutDefault(), MapType.Data);
							toReturn.Add(map);
							break;
						}
					}
				}
			}

			return toReturn.ToArray();
		}

		/// <summary>
		/// Only a dataflow document can produce preview rows. Any other document yields an empty
		/// list.
		/// </summary>
		private List<ADataRow> GetSourceData(string sourceAction)
		{
			if (this is Dataflow.DataflowDocument dataflowDocument)
			{
				var domainPreviewEngine = new UiSupport.DataflowPreviewEngine(dataflowDocument, sourceAction, DataPreviewType.SourceAndInterim, false);
				return domainPreviewEngine.GetViewData().rows;
			}
			return [];
        }

		/// <summary>
		/// Adds the source's elements under the target path, maps each one, then recurses into
		/// referenced and child objects. Each nested object goes under
		/// "&lt;target&gt;.&lt;prefix&gt;&lt;name&gt;". The recursive calls pass no prefix, so
		/// nested element names and deeper object names are copied as they are.
		/// </summary>
		public void CopyLayoutAndMap(IMetaObject sourceMeta, FlowDocumentItemAction target, string targetPath, string targetNamePrefix = null)
		{
			var toPath = new ObjectPath(targetPath);
			
			// Validation against the target's inbound meta resolves toPath.Meta, which the
			// recursive calls below depend on.
			toPath.Validate(target.ItemData.GetInboundMeta());

			var fromPath = new ObjectPath(sourceMeta);

			((ICanAddElement)target.ItemData).AddElements(sourceMeta, toPath, targetNamePrefix);

			AddMaps(fromPath, toPath, targetNamePrefix);

			sourceMeta.Referenced.Cast<IMetaObject>().ForEach(refObj =>
			{
				// If the target path did not resolve to an object, a fresh path is built from the
				// original string.
				var newPath = toPath?.Meta is IMetaObject ? toPath : new ObjectPath(targetPath);
				CopyLayoutAndMap(refObj, target, $"{newPath.ToStringWithoutDefault()}.{targetNamePrefix}{refObj.Name}");
			});

			sourceMeta.Children.Cast<IMetaObject>().ForEach(childObj =>
			{
				var newPath = toPath?.Meta is IMetaObject ? toPath : new ObjectPath(targetPath);
				CopyLayoutAndMap(childObj, target, $"{newPath.ToStringWithoutDefault()}.{targetNamePrefix}{childObj.Name}");
			});
		}

		/// <summary>
		/// Maps each element of the source object to the same-named element under the target, with
		/// the prefix in front. Example: source "S.Cust", target "T.Cust", prefix "x" and element
		/// "Id" give "S.Cust.Id" mapped to "T.Cust.xId". These maps are added without a
		/// transaction.
		/// </summary>
		void AddMaps(ObjectPath fromPath, ObjectPath toPath, string prefix)
		{
			string source = fromPath.ToStringWithoutDefault();
			string target = toPath.ToStringWithoutDefault();

			fromPath.Meta.Elements.Cast<IMetaElement>().ForEach(element =>
			{
				var map = new FlowDocumentItemMap
				{
					Start = source + "." + element.Name,
					End = target + "." + prefix + element.Name
				};
				Maps.Add(map);
			});
		}

		/// <summary>
		/// A pair may be mapped only when the types allow the read and write and nothing already
		/// ends at the destination.
		/// </summary>
		bool OKToMap(ObjectPath source, ObjectPath dest)
		{
			return IsReadWritable(source, dest) && !IsDestAlreadyMapped(dest);
		}

		/// <summary>
		/// Checks that the source element can be read and the destination element can be written.
		/// </summary>
		bool IsReadWritable(ObjectPath source, ObjectPath dest)
		{
			if (!source.MetaElement.IsReadable())
			{
				return false;
			}

			if (!dest.MetaElement.IsWriteable())
			{
				return false;
			}

			return true;
		}

		bool IsDestAlreadyMapped(ObjectPath dest)
		{
			// Maps are looked up by their destination path string, and a null result means no map
			// ends there.
			return Maps[dest.ToStringWithoutDefault()] != null;
		}

		/// <summary>
		/// Builds a described transaction for the removal, but neither applies it nor notifies
		/// observers.
		/// </summary>
		internal void RemoveMap(FlowDocumentItemMap map)
		{
			var transaction = new FlowDocumentTransaction { Description = string.Format(Localizable.Strings.RemoveMapP0P1, map.Start, map.End) };

			RemoveMap(transaction, map);
		}

		/// <summary>
		/// Removes the map and records the removal so the transaction can report it.
		/// </summary>
		public void RemoveMap(FlowDocumentTransaction transaction,FlowDocumentItemMap map)
		{
			Maps.Remove(map);

			transaction.Items.Add(map, TransactionActionType.Remove);
		}

		/// <summary>
		/// The link is only recorded in the transaction and Links is not touched here. The link's
		/// effect comes from ApplyChanges.
		/// </summary>
		public void AddLink(FlowDocumentItemLink link)
		{
			var transaction = new FlowDocumentTransaction
			{
				Description = string.Format(Localizable.Strings.AddLinkP0P1, link.Start, link.End)
			};
			
			transaction.Items.Add(link, TransactionActionType.Add);
			ApplyChanges(transaction);
		}

		/// <summary>
		/// Does nothing for a link that is not in Links. Each removal overwrites the transaction's
		/// description, so the last removed link names it.
		/// </summary>
		public void RemoveLink(FlowDocumentTransaction transaction, FlowDocumentItemLink link)
		{
			if (!Links.Contains(link))
			{
				return;
			}

			Links.Remove(link);

			transaction.Description = string.Format(Localizable.Strings.RemoveLinkP0P1, link.Start, link.End);
			transaction.Items.Add(link, TransactionActionType.Remove);
		}

		/// <summary>
		/// Finds the link by start, end, condition and incoming link. The removal goes into a local
		/// transaction that is neither applied nor notified.
		/// </summary>
		internal void RemoveLink(string startName, string endName, string condition, string incomingLink)
		{
			var transaction = new FlowDocumentTransaction();
			var link = Links[startName, endName, condition, incomingLink];

			if (link != null)
				RemoveLink(transaction, link);
		}

		/// <summary>
		/// Sets the tenant to the host's name, or to null when no host is given. This applies to
		/// each action whose item data carries a non-null DbInfo.
		/// </summary>
		public void SetTenant(IServerComponentHost host)
		{
			var dbItemData = Actions.Select(a => a.ItemData).Where(a => a is IHasDbInfo).Cast<IHasDbInfo>();

			foreach (var item in dbItemData)
			{
				if (item.DbInfo != null)
				{
					item.DbInfo.Tenant = host?.Name;
				}
			}
		}

		/// <summary>
		/// Adds the action's links, maps and relationships to the given lists, skipping entries
		/// already present. Repeated calls for several actions therefore build up one set with no
		/// duplicates.
		/// </summary>
		void GetDependentLinksAndMaps(FlowDocumentMapList maps, FlowDocumentLinkList links, FlowDocumentRelationshipList relationships, string action)
		{
			var linksForAction = Links.FindAllForAction(action);
			foreach (var link in linksForAction.Where(link => !links.Contains(link)))
			{
				links.Add(link);
			}

			var mapsForAction = Maps.GetAllForAction(action);
			foreach (var map in mapsForAction.Where(map => !maps.Contains(map)))
			{
				maps.Add(map);
			}

			var relationshipsForAction = Relationships.GetAllForAction(action);
			foreach (var rel in relationshipsForAction.Where(rel => !relationships.Contains(rel)))
			{
				relationships.Add(rel);
			}
		}

		/// <summary>
		/// Wraps one action change in its own transaction and tells observers about it.
		/// </summary>
		public virtual void Update(FlowDocumentItemAction actionAfter)
		{
			var transaction = new FlowDocumentTransaction
			{ Description = string.Format(Localizable.Strings.ModifyP0, actionAfter.Name) };
			Update(transaction, actionAfter);
			
			NotifyObservers(transaction);
		}

		/// <summary>
		/// All the actions share one transaction, so observers get a single notification for the
		/// batch.
		/// </summary>
		public virtual void Update(FlowDocumentItemAction[] actions)
		{
			var transaction = new FlowDocumentTransaction
			{ Description = string.Format(Localizable.Strings.ModifyP0, Localizable.Strings.Entities1) };
			
			foreach (FlowDocumentItemAction actionAfter in actions)
			{
				Update(transaction, actionAfter);
			}
			
			NotifyObservers(transaction);
		}

		/// <summary>
		/// Takes the before state from Actions ahead of the replacement, so the transaction can
		/// record it alongside the new action.
		/// </summary>
		void Update(FlowDocumentTransaction transaction, FlowDocumentItemAction action)
		{
			var actionBefore = Actions[action.Name];
			
			if (action.ItemData is Selmerel.Transfer.Workflow.WorkflowItemDataStartFlowJobBase childFlowAction)
			{
				childFlowAction.InvalidateCachedChildFlowStateForDesignerCommit();
			}

			action.ItemData.ActionModified(GetDesignerContext(action.Name));
			Actions.Replace(action);
			// The meta objects are reset before dependents are checked, so maps are validated
			// against the replaced action's meta.
			ResetMetaObjects();

			UpdateOrRemoveDependents(transaction, action);
			
			transaction.Items.Add(action, TransactionActionType.Update, actionBefore);
			
			ResetMetaObjects();
		}

		/// <summary>
		/// Rebuilds the meta behind the start of each incoming map whose start action exists, has
		/// outbound meta and has a start path that resolves in the outbound context. Without a
		/// transaction it stops after the reset. With one, it also prunes dependents and records
		/// the refresh.
		/// </summary>
		void RefreshMeta(FlowDocumentItemAction action,FlowDocumentTransaction transaction=null)
		{
			// Force outgoing link meta build
			var incomingMaps = Maps.GetAllIncomingForAction(action.Name);
			foreach (FlowDocumentItemMap map in incomingMaps)
			{
				var topStart = Actions.Contains(map.TopStartNode) ? Actions[map.TopStartNode] : null;
				if (topStart?.OutboundMeta != null)
				{
					var objectPath = new ObjectPath(map.Start);
					if (objectPath.IsValid(Interpreter.Context))
					{
						MetaObjectBuilder.Build(objectPath.Meta);
					}
				}
			}

			ResetMetaObjects();
			
			if (transaction == null)
			{
				return;
			}

			UpdateOrRemoveDependents(transaction, action);
			transaction.Items.AddRefreshMeta(action);
		}

		void UpdateOrRemoveDependents(FlowDocumentTransaction transaction, FlowDocumentItemAction action)
		{
			// Remove maps made invalid by the action being updated.
			// Note that we only need to check one layer deep because each individual map and action will trigger this method as well.
			bool actionExists = Actions.Contains(action.Name);

			// An incoming map is removed when the action is gone, has no inbound meta or is
			// detached, or when the map no longer validates.
			var incomingMaps = Maps.GetAllIncomingForAction(action.Name, false);
			foreach (FlowDocumentItemMap incomingMap in incomingMaps.ToArray()) // ToArray because Map.End might change in this loop, causing errors in HashTable
			{
				if (!actionExists || action.InboundMeta == null || action.IsDetached)
				{
					RemoveMap(transaction, incomingMap);
					continue;
				}

				if (!IsValid(incomingMap, true))
				{
					RemoveMap(transaction, incomingMap);
					continue;
				}
			}

			// Outgoing maps follow the same rule, but on the outbound side.
			var outgoingMaps = Maps.GetAllOutgoingForAction(action.Name, false);
			foreach (FlowDocumentItemMap outgoingMap in outgoingMaps.ToArray()) // ToArray because Map.Start might change in this loop, causing errors in HashTable
			{
				if (!actionExists || action.OutboundMeta == null || action.IsDetached)
				{
					RemoveMap(transaction, outgoingMap);
					continue;
				}

				if (!IsValid(outgoingMap, true))
				{
					RemoveMap(transaction, outgoingMap);
					continue;
				}
			}

			// The loop counts down because RemoveLink removes from Links, which keeps the
			// remaining indexes valid.
			for (int i = Links.Count - 1; i >= 0; i--)
			{
				FlowDocumentItemLink link = Links[i];

				var isValidIncomingLink = link.LinkType == FlowDocumentLinkType.OnCertainStatus 
				                          && Actions.Contains(link.Start) && !Actions[link.Start].IsLoop;
				
				// A link is dropped when either end action is gone or is a singleton, or when it
				// is an OnCertainStatus link whose start is not an existing non-loop action.
				if (!Actions.Contains(link.Start)
				    || !Actions.Contains(link.End)
				    || Actions[link.Start].IsSingleton
				    || Actions[link.End].IsSingleton
				    || (link.LinkType == FlowDocumentLinkType.OnCertainStatus && !isValidIncomingLink))
				{
					RemoveLink(transaction, link);
				}
			}
		}

		/// <summary>
		/// Ignores null. The previous map is found by its destination path, so the replacement must
		/// keep the same End.
		/// </summary>
		public void Replace(FlowDocumentItemMap map)
		{
			if (map == null)
			{
				return;
			}
			
			var actionBefore = Maps[map.End];

			Maps.Replace(map);

			var transaction = new FlowDocumentTransaction
			{ Description = string.Format(Localizable.Strings.ModifyP0, actionBefore) };

			transaction.Items.Add(map, TransactionActionType.Update, actionBefore);
			NotifyObservers(transaction);
		}

		public void Replace(FlowDocumentItemLink link)
		{
			// The previous link is looked up by all four keys, so a replacement with changed keys
			// gets a different or null before state.
			var oldLink = Links[link.Start, link.End, link.Condition, link.IncomingLink];
			Links.Replace(link);

			var transaction = new FlowDocumentTransaction
			{ Description = string.Format(Localizable.Strings.ModifyP0, oldLink) };

			transaction.Items.Add(link, TransactionActionType.Update, oldLink);
			NotifyObservers(transaction);
		}
		
		/// <summary>
		/// Only each action's first shared resource path is checked. In folder mode its directory
		/// name is compared instead. The comparison is ordinal, so it is case-sensitive.
		/// </summary>
		internal FlowDocumentItemAction[] GetActionsForAbsolutePath(string absoluteUncPath, bool isFolder)
		{
			List<FlowDocumentItemAction> actions = new();
			foreach (var action in Actions)
			{
				var path = action.SharedResourcePaths.FirstOrDefault()?.UncPath;
				if (string.IsNullOrWhiteSpace(path))
				{
					continue;
				}

				var sharedPath = isFolder ? FilePath.GetDirectoryName(path, true) : path;
				if (string.CompareOrdinal(absoluteUncPath, sharedPath) == 0)
					actions.Add(action);
			}

			return actions.ToArray();
		}

		public string[] GetActionNamesForAbsolutePath(string absoluteUncPath, bool isFolder) =>
			GetActionsForAbsolutePath(absoluteUncPath, isFolder).Select(action => action.Name).ToArray();

		/// <summary>
		/// Matching uses only each action's first shared path, but every shared path of a matched
		/// action is rewritten. No transaction records the change.
		/// </summary>
		public void ChangeSharedItemPath(string currentPath, string newPath, bool isFolder)
		{
			var actions = GetActionsForAbsolutePath(currentPath, isFolder);
			foreach (var sharedPath in actions.SelectMany(action => action.SharedResourcePaths))
			{
				ChangePath(newPath, sharedPath, isFolder);
			}
		}

		/// <summary>
		/// In folder mode the file name is kept and moved under the new folder. Example: file
		/// "a.csv" and new path "D" give Combine("D", "a.csv"). Otherwise the whole path is
		/// replaced.
		/// </summary>
		static void ChangePath(string newPath, FilePath path, bool isFolder)
		{
			if (isFolder)
			{
				var fileName = FilePath.GetFileName(path.UncPath);
				path.SetPath(FilePath.Combine(newPath, fileName), true);
				return;
			}

			path.SetPath(newPath, true);
		}

		/// <summary>
		/// True when the role equals any of the allowed source roles.
		/// </summary>
		public bool IsSourceActionRoleAllowed(FlowActionRole role)
		{
			return SourceRolesAllowed.AreAnyEqual(role);
		}

		/// <summary>
		/// Nothing happens when no map ends at the given path. ApplyEndSimilar copies the map's
		/// start to similarly named elements in other groups, and the other modes copy to the same
		/// element name in every group.
		/// </summary>
		public void ApplyMapToAllGroups(string objectPath, ApplyToAllGroupsType applyType)
		{
			var map = Maps[objectPath];
			if (map == null)
			{
				return;
			}

			var inboundAction = Actions[map.TopEndNode];
			var inbound = inboundAction.InboundMeta;
			var endPath = new ObjectPath(objectPath);
			endPath.Validate(InboundInterpreter.Context);

			if (applyType == ApplyToAllGroupsType.ApplyEndSimilar)
			{
				CreateMapsForDenormalizeGroups(map, inbound, endPath);
			}
			else
			{
				CreateMapsForNormalizeGroups(applyType, map, inbound, endPath);
			}
		}

		void CreateMapsForDenormalizeGroups(FlowDocumentItemMap map, IMetaObject inbound, ObjectPath endPath)
		{
			// 0 since we have already copied maps for the first group
			if (endPath.GetParentPath().Meta.GetReferencedIndex(endPath.Meta.Name) == 0)
			{
				return;
			}

			var transaction = new FlowDocumentTransaction { Description = Localizable.Strings.ApplyMapToSimilarlyNamedElementsInAllGroups };

			// 1 since the first group will be the one that is given.
			for (int i = 1; i < inbound.Referenced.Count; i++)
			{
				var obj = inbound.GetReferencedAt(i);
				if (obj == endPath.Meta)	// Same group
				{
					continue;
				}
				var newPath = new ObjectPath(endPath);
				// Count minus 2 is the node just above the element, which is the group object's
				// name.
				newPath.Nodes.SetName(newPath.Count - 2, obj.Name);
				var newPathString = GetNewPath(newPath.ToStringWithoutDefault(), i - 1, InboundInterpreter.Context);	// group index is i-1 because the first group will be the one that is given
				if (string.IsNullOrWhiteSpace(newPathString))
				{
					continue;
				}

				var targetPath = new ObjectPath(newPathString);
				targetPath.Validate(InboundInterpreter.Context);

				if (Maps[targetPath.ToStringWithoutDefault()] != null)
				{
					// A map is already there! Don't copy it and don't destroy user data.
					continue;
				}

				var start = map.Start;

				var newMap = new FlowDocumentItemMap(start, targetPath.ToStringWithoutDefault(), MapType.Data);
				Maps.Add(newMap);
				transaction.Items.Add(newMap, TransactionActionType.Add);
			}

			// Observers are notified even when no map was added.
			NotifyObservers(transaction);
		}

		/// <summary>
		/// Copies the map into every other group, with the same element name under the group. For
		/// ApplyStartSimilar the start's trailing number follows the group. Example: start
		/// "Src.Phone1" at group index 2 becomes "Src.Phone3", or is skipped when that element is
		/// missing.
		/// </summary>
		void CreateMapsForNormalizeGroups(ApplyToAllGroupsType applyType, FlowDocumentItemMap map, IMetaObject inbound, ObjectPath endPath)
		{
			var transaction = new FlowDocumentTransaction { Description = Localizable.Strings.ApplyMapToAllGroups };

			for (int i = 0; i < inbound.Referenced.Count; i++)
			{
				var obj = inbound.GetReferencedAt(i);
				if (obj == endPath.Meta)    // Same group
				{
					continue;
				}

				var newEndPath = new ObjectPath(inbound, obj.Name);
				newEndPath.AddElement(endPath.MetaElement.Name);

				if (Maps[newEndPath.ToStringWithoutDefault()] != null)
				{
					// A map is already there! Don't copy it and don't destroy user data.
					continue;
				}

				string newStartString = map.Start;

				if (applyType == ApplyToAllGroupsType.ApplyStartSimilar)
				{
					newStartString = GetNewPath(map.Start, i, Interpreter.Context);
				}

				if (string.IsNullOrEmpty(newStartString))
				{
					continue;
				}

				var newMap = new FlowDocumentItemMap(newStartString, newEndPath.ToStringWithoutDefault(), MapType.Data);
				Maps.Add(newMap);
				transaction.Items.Add(newMap, TransactionActionType.Add);
			}

			NotifyObservers(transaction);
		}

		/// <summary>
		/// Swaps the trailing digits of the element name for group+1. Example: "A.B.Price1" with
		/// group 2 gives "A.B.Price3". A path that does not end in a digit is returned unchanged,
		/// and a target element absent from the parent gives null.
		/// </summary>
		private static string GetNewPath(string currentPath, int group, NetContext context)
		{
			var path = new ObjectPath(currentPath);
			path.Validate(context);

			if (!char.IsDigit(currentPath[currentPath.Length - 1]))
			{
				return currentPath;
			}

			var nonDigitName = path.MetaElement.Name.GetWithoutTrailingDigits();
			nonDigitName += (group + 1).ToString();

			if (!path.Meta.Elements.Contains(nonDigitName))
			{
				return null;
			}

			var newStart = path.GetPathWithoutElement();
			newStart.AddElement(nonDigitName);
			var startString = newStart.ToStringWithoutDefault();

			return startString;
		}

		/// <summary>
		/// Shared actions refresh concurrently. Failures arrive as one AggregateException and are
		/// rethrown as a TransferException with its message.
		/// </summary>
		public void RefreshSharedActions(IProjectContext repository)
		{
			try
			{
				Parallel.ForEach(SharedActions, action => action.RefreshSharedAction(repository));
			}
			catch (AggregateException ex)
			{
				throw new TransferException(ex.Message, ex);
			}
		}

		/// <summary>
		/// Returns the item data of the actions filtered to type T by the action list.
		/// </summary>
		public IEnumerable<T> GetDistinctConnections<T>() where T : IFlowItemData
		{
			return Actions.GetFilteredItemDataList<T>();
		}
	}
}
