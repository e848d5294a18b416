/*
 * Join transformation base that works out, from the join keys, which upstream source object feeds
 * each side of the join. It sorts the maps arriving at the join into a left group and a right
 * group, and checks whether the join can run inside the database. Verify first runs the shared
 * join/merge checks and then GetMapGroups. GetMapGroups resolves the two key anchors through
 * GetKeyAnchor and stores them in LeftAnchor and RightAnchor, along with the destination lists.
 * VerifyDatabaseJoin runs last, reads those anchors, and backs off when errors were already
 * recorded.
 */
using System.Collections.Concurrent;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer.Dataflow
{
	public abstract class DataflowItemDataJoinBase : DataflowItemDataJoinMergeBase, IBuildsMapGroups,
		ISupportsScope, ICanDisallowInboundPreview
	{
		/// <summary>
		/// Optional text that Verify adds as an information message whenever it is not blank.
		/// </summary>
		public string DatabaseJoinMessage;
		/// <summary>
		/// Destination paths of the maps grouped to the left or right side. They are rebuilt on
		/// each GetMapGroups call and used there to place maps that depend on no source field.
		/// </summary>
		internal List<ObjectPath> LeftDestinations;
		internal List<ObjectPath> RightDestinations;

		/// <summary>
		/// Decides whether an upstream action can feed a database join; VerifyDatabaseJoin requires
		/// both the left and the right action to pass.
		/// </summary>
		protected abstract bool IsResolveEligible(FlowDocumentItemAction action);

		public override IMetaObject InboundMeta => Layout.Meta;
		public override IMetaObject OutboundMeta => Layout.Meta;
		public override IMetaObject DisplayMeta => Layout.Meta;
		public override string TransformationType => "Join";

		public bool JoinInDatabase { get; set; }
		/// <summary>
		/// Inbound preview is withheld when the join is resolved in the database.
		/// </summary>
		public bool CanPreviewInbound => !JoinInDatabase;
		public ScopedTransformationOutputCount OutputCount => ScopedTransformationOutputCount.ZeroOrMorePerSource;

		public override MetaUsage GetPathUsage(ObjectPath path)
		{
			// because the display meta is the same object, both input and output are accessed
			return MetaUsage.Both;
		}

		/// <summary>
		/// A source path belongs to the right side when its cardinality is consistent with the
		/// right anchor. GetMapGroups tests the left anchor first, so a path matching both goes
		/// left.
		/// </summary>
		protected virtual bool MatchesRightAnchor(ObjectPath sourcePath) => RightAnchor.IsCardinalityConsistent(sourcePath);

		protected virtual bool MatchesLeftAnchor(ObjectPath sourcePath) => LeftAnchor.IsCardinalityConsistent(sourcePath);

		public override void Verify(string name, FlowDocumentVerifier verifier)
		{
			base.Verify(name, verifier);
			if (!string.IsNullOrWhiteSpace(DatabaseJoinMessage))
			{
				verifier.AddMessage(name, DatabaseJoinMessage, MessageType.Information);
			}
			var list = new VerificationMessageList();
			// GetMapGroups must run before VerifyDatabaseJoin because it assigns LeftAnchor and
			// RightAnchor, which that method needs. Its messages are collected in a separate list
			// and added afterwards.
			GetMapGroups((DataflowVerifier) verifier, list);
			verifier.AddMessages(Name, list);
			// Runs last so that errors recorded for this action by the earlier steps make it skip
			// the database checks.
			VerifyDatabaseJoin(name, verifier);
		}

		/// <summary>
		/// True when every map into this join starts at the left or right action itself. For
		/// example, a map starting at Orders.Id has top node Orders and passes only if Orders is
		/// one of the two inputs.
		/// </summary>
		protected bool AreAllMapsDirect(FlowDocumentVerifier verifier, FlowDocumentItemAction left,
			FlowDocumentItemAction right)
		{
			var dataflowVerifier = (DataflowVerifier) verifier;
			foreach (var map in dataflowVerifier.GetMapsForAction(Name))
			{
				var top = map.Start.GetFirstNode('.');
				if (top != left.Name && top != right.Name)
					return false;
			}
			return true;
		}

		/// <summary>
		/// True when every map that leaves the given action from its own top node ends at this
		/// join; maps starting elsewhere are ignored.
		/// </summary>
		protected bool IsActionOnlyMappedToJoin(FlowDocumentVerifier verifier, FlowDocumentItemAction action)
		{
			var dataflowVerifier = (DataflowVerifier) verifier;
			foreach (var map in dataflowVerifier.GetMapsForAction(action.Name))
			{
				if (map.TopStartNode != action.Name) continue;
				if (map.TopEndNode != Name) return false;
			}
			return true;
		}
		
		/// <summary>
		/// Database-join checks. Returns early on pushdown, when errors already exist for this
		/// name, when the join is not in the database, or when an anchor could not be resolved.
		/// </summary>
		protected virtual void VerifyDatabaseJoin(string name, FlowDocumentVerifier verifier)
		{
			if (verifier.IsPushdown) return;
			if (verifier.Messages.ContainsKey(name) && verifier.Messages[name].ErrorCount != 0) return;
			
			if (!JoinInDatabase) return;
			if (LeftAnchor == null || RightAnchor == null) return;

			// The actions are looked up by the top meta name of each anchor, so GetMapGroups must
			// already have set the anchors.
			var left = verifier.Document.Actions[LeftAnchor.NonDefaultTopMetaName];
			var right = verifier.Document.Actions[RightAnchor.NonDefaultTopMetaName];

			if (!AreAllMapsDirect(verifier, left, right))
				verifier.AddMessage(name, string.Format(Localizable.Messages.DatabaseJoinP0RequiresThatAllFieldsAreDirectlyMappedToSources_YouCannotUseASingleTransformationBeforeADatabaseJoin.Text, Name), MessageType.Error);

			// An ineligible action ends the checks here, before the ones that inspect the actions'
			// item data.
			if (!IsResolveEligible(left) || !IsResolveEligible(right))
			{
				verifier.AddMessage(name, Localizable.Messages.EitherLeftOrRightActionIsNotAnEligibleActionForDatabaseJoin_EligibleActionsAreDatabaseTableSourceAndAnotherDatabaseJoin.Text, MessageType.Error);
				return;
			}

			if (verifier.Document.IsScopedAction(Name) || verifier.Document.IsScopedAction(left.Name) || verifier.Document.IsScopedAction(right.Name))
			{
				verifier.AddMessage(name, Localizable.Messages.ScopedActionsCannotBeUsedInDatabaseJoin.Text, MessageType.Error);
				return;
			}
			
			if (left.IsSingleton || right.IsSingleton)
			{
				verifier.AddMessage(name, Localizable.Messages.SingletonActionsCannotBeUsedInDatabaseJoin.Text, MessageType.Error);
				return;
			}

			if (left.ItemData is DataflowItemDataSourceDatabase leftDs)
			{
				VerifyDbSource(name, verifier, leftDs);
			}

			// When the right side is a database table source the method ends here. The checks
			// below run only after the right-side error has been recorded.
			if (right.ItemData is DataflowItemDataSourceDatabase rightDs)
			{
				VerifyDbSource(name, verifier, rightDs);
				return;
			}
			else
			{
				verifier.AddMessage(name, Localizable.Messages.RightchildObjectInADatabaseJoinMustBeADatabaseTableSource.Text, MessageType.Error);
			}

			var iLeft = left.ItemData;
			var iRight = right.ItemData;

			// Database join cannot be used to join joins
			if (iLeft is DataflowItemDataRelationalJoin && iRight is DataflowItemDataRelationalJoin)
			{
				verifier.AddMessage(name, Localizable.Messages.DatabaseJoinCannotBeUsedToToCombineTwoJoins.Text, MessageType.Error);
				return;
			}

			// Compares the connection detail text case-insensitively under the current culture;
			// this applies only when both sides expose IHasDbInfo.
			if (iLeft is IHasDbInfo leftDb && iRight is IHasDbInfo rightDb && !string.Equals(leftDb.DbInfo.GetDetail(true), rightDb.DbInfo.GetDetail(true), StringComparison.CurrentCultureIgnoreCase))
			{
				verifier.AddMessage(name, Localizable.Messages.DatabaseConnectionInformationIsDifferentBetweenJoinInputs_DatabaseJoinWorksOnlyOnDataWithinTheSameDatabase.Text, MessageType.Error);
				return;
			}

			// A provider that runs OQL directly on either side adds an error for the database
			// join.
			if ((iLeft is IHasDbInfo db && db.DbInfo.GetProvider().RunsOqlDirectly)
				|| (iRight is IHasDbInfo db2 && db2.DbInfo.GetProvider().RunsOqlDirectly))
			{
				verifier.AddMessage(name, string.Format(Localizable.Messages.DatabaseJoinIsNotSupportedForDataProviderP0.Text, ((IHasDbInfo) iRight).DbInfo.DataProvider), MessageType.Error);
			}
		}
		
		/// <summary>
		/// Adds an error for the given database source if partitioned reads are on, and another if
		/// its incremental read strategy is anything other than None.
		/// </summary>
		private void VerifyDbSource(string name, FlowDocumentVerifier verifier, DataflowItemDataSourceDatabase source)
		{
			var layout = source.DbLayout;

			if (layout.ReaderOptions.PartitionTable)
			{
				verifier.AddMessage(name, $"{source.Name} has partitioning enabled. Database Join cannot be used with partitioning.", MessageType.Error);
			}

			if (layout.ReaderOptions.IncrementalReadStrategy != IncrementalReadStrategy.None)
			{
				verifier.AddMessage(name, $"{source.Name} has change data capture enabled. Database Join cannot be used with change data capture.", MessageType.Error);
			}
		}
		
		/// <summary>
		/// Builds a readable list: three paths a, b, c give "a, b and c", two give "a and b", one
		/// gives just that path, and none gives an empty string.
		/// </summary>
		private string GetString(ObjectPath[] paths)
		{
			var result = string.Empty;

			for (var i = 0; i < paths.Length; i++)
			{
				if (i != 0 && i == (paths.Length - 1))
				{
					result += " and ";
				}
				else if (i != 0)
				{
					result += ", ";
				}

				result += paths[i];
			}

			return result;
		}

		/// <summary>
		/// Finds the source object that one side of the join keys comes from. For each key, a
		/// one-node path is rooted at OutboundMeta and its depends-on source paths are gathered.
		/// All of them must share one top meta name, otherwise an error is reported and null
		/// returned. The result is the common ancestor of the distinct source paths collected
		/// across all keys.
		/// </summary>
		protected virtual ObjectPath GetKeyAnchor(IDataflowDocumentContext verifier, VerificationMessageList messages, bool isLeft)
		{			
			var dependsOnMap = new ObjectPathDictionary<ObjectPath>();
			string joinedObject = null;
			ObjectPath anchorObject = null;
			var singlePathCount = 0;
			foreach (var item in JoinKeys)
			{
				var count = dependsOnMap.Count;
				var itemPath = isLeft ? item.LeftKeyPath : item.RightKeyPath;

				// A one-node key that names no element of the outbound layout is an error.
				if (itemPath.Count == 1 && !OutboundMeta.Elements.Contains(itemPath.LastNode.Name))
				{
					var side = isLeft ? "Left" : "Right";
					messages.Add(Name, $"{side}key field {itemPath.LastNode.Name} does not exist in layout.", MessageType.Error);
					return null;
				}
				
				if (itemPath.Count == 1)
				{
					itemPath = new ObjectPath(OutboundMeta, itemPath.FirstNode.Name);
				}

				itemPath.Validate(verifier.SourceMeta, verifier.SourceMeta.Name);

				// Each source path feeding this key must come from the same action as the paths
				// seen for earlier keys.
				foreach (var leftKey in verifier.GetDependsOnSetPaths(itemPath))
				{
					leftKey.Validate(verifier.SourceMeta, verifier.SourceMeta.Name);
					if (joinedObject != null && joinedObject != leftKey.NonDefaultTopMetaName)
					{
						messages.Add(Name, $"{(isLeft ? "LefT" : "Right")} key fields <{itemPath}> and <{anchorObject}> are mapped to different source actions.",MessageType.Error);
						return null;
					}

					anchorObject = itemPath;
					joinedObject = leftKey.NonDefaultTopMetaName;
					dependsOnMap.AddIfNotPresent(leftKey, leftKey);
					singlePathCount++;
				}
				
				// Compares the distinct-path count taken before this key with the running total of
				// paths. For a first key with one source path, count is 0 and singlePathCount
				// becomes 1, so it passes. A first key with no source paths leaves both at 0 and
				// is reported.
				if (count == singlePathCount)
				{
					messages.Add(Name, $"{(isLeft ? "Left" : "Right")} key field <{(isLeft ? item.LeftKey : item.RightKey)}> is not mapped to any non-singleton source fields.", MessageType.Error);
					return null;
				}
			}

			var commonAncestor = ObjectPath.FindCommonAncestor(dependsOnMap.Values, false);
			return commonAncestor;
		}

		public bool BuildMapGroups => true;

		/// <summary>
		/// Resolves both anchors, then sorts each map arriving at this join into the left or right
		/// group by which anchor its source paths match. Returns an empty array when either anchor
		/// is missing, the two anchors are equal, or any destination depends on sources with
		/// inconsistent cardinality. Otherwise index 0 holds the left maps and index 1 the right
		/// maps.
		/// </summary>
		public MapGroup[] GetMapGroups(IDataflowDocumentContext verifier, VerificationMessageList messages)
		{
			LeftAnchor = GetKeyAnchor(verifier, messages, true);
			RightAnchor = GetKeyAnchor(verifier, messages, false);
			if (LeftAnchor == null || RightAnchor == null) return Array.Empty<MapGroup>();

			LeftAnchor.Validate(verifier.SourceMeta, verifier.SourceMeta.Name);
			RightAnchor.Validate(verifier.SourceMeta, verifier.SourceMeta.Name);
			if (LeftAnchor == RightAnchor)
			{
				messages.Add(new VerificationMessage
				{
					Name = Name,
					Message = Localizable.Messages.LeftAndRightCannotBelongToTheSameObject.Text,
					MessageType = MessageType.Error
				});
				return Array.Empty<MapGroup>();
			}

			// Works on a copy of the action's maps.
			var mapListClone = new FlowDocumentMapList();
			var maps = verifier.GetMapsForAction(Name);
			mapListClone.AddRange(maps);

			var leftMaps = new List<FlowDocumentItemMap>();
			var rightMaps = new List<FlowDocumentItemMap>();
			
			// indicates if there were any inconsistent cardinality mappings
			var hasInconsistentCardinality = false;
			LeftDestinations = new List<ObjectPath>();
			RightDestinations = new List<ObjectPath>();
			
			var remainingMapsToBeGrouped = new FlowDocumentMapList();
			
			foreach (var map in mapListClone)
			{
				var destinationPath = new ObjectPath(map.End);

				if(destinationPath.IsValid(verifier.SourceMeta, verifier.SourceMeta.Name))
				{
					// if a destination path is a two level merge field, then the list will contain two
					// paths from both sources and we turn to cardinality to determine which one  
					// to use. 

					var dependsList = new List<ObjectPath>(verifier.GetDependsOnSetPaths(destinationPath));
					
					foreach (var item in dependsList)
					{
						item.Validate(verifier.SourceMeta, verifier.SourceMeta.Name);
					}

					// Inconsistent cardinality is recorded but grouping continues, so every such
					// map is reported before the empty result is returned.
					if(dependsList.Count > 0 && !ObjectPath.IsCardinalityConsistent(dependsList.ToArray()))
					{
						messages.Add(Name, string.Format(Localizable.Messages.ElementP0IsMappedToP1WhichHaveInconsistentCardinality.Text, map.End, GetString(dependsList.ToArray())), MessageType.Error);
						hasInconsistentCardinality = true;
					}
					else if(dependsList.Count == 0)
					{
						// if a destination path depends on nothing, it can either be a singleton action (which is in both 
						// left and right maps) or a literal value map e.g. "test" or "literal value".

						remainingMapsToBeGrouped.Add(map);
						continue;
					}
					
					// A map with several source paths is added once per matching path, so it can
					// appear in both groups or twice in one. A path that matches neither anchor
					// adds nothing.
					foreach(var item in dependsList)
					{
						item.Validate(verifier.SourceMeta, verifier.SourceMeta.Name);
						
						if (MatchesLeftAnchor(item))
						{
							leftMaps.Add(map);
							LeftDestinations.Add(destinationPath);
						}
						else if (MatchesRightAnchor(item))
						{
							rightMaps.Add(map);
							RightDestinations.Add(destinationPath);
						}
					}
				}
			}

			// Maps with no source field go to the side whose destinations share their meta object.
			// The left side is tried first and is also used when neither side matches.
			foreach (var map in remainingMapsToBeGrouped)
			{
				var destinationPath = new ObjectPath(map.End);

				if(destinationPath.IsValid(verifier.SourceMeta, verifier.SourceMeta.Name))
				{
					if (LeftDestinations.Any(item => Equals(item.Meta, destinationPath.Meta)))
					{
						leftMaps.Add(map);
					}

					else if(RightDestinations.Any(item => Equals(item.Meta, destinationPath.Meta)))
					{
						rightMaps.Add(map);
					}

					else
					{
						leftMaps.Add(map);
					}
				}
			}
			
			if (hasInconsistentCardinality) return Array.Empty<MapGroup>();

			return new[]
			       {
				       new MapGroup {Maps = leftMaps},
				       new MapGroup {Maps = rightMaps}
			       };
		}
	}
}
