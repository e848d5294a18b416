/*
 * Turns the table-type or Unknown-type entities of a data model into a Data Vault model inside the
 * same document. Each ordinary entity becomes a hub holding its primary keys as business keys plus
 * a surrogate key, with a satellite for its remaining fields. An entity that only joins two
 * parents becomes a link between their hubs, and each other eligible relationship becomes a link
 * too. Entities and relationships are read from a copy taken in the constructor, while new actions
 * are added to, and source entities removed from, the live document.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
	public class DataVaultModelBuilder : DataModelModifier
	{
		private const string OperationDescription = "Data Vault Model Builder";

		/// <summary>
		/// Copy taken before any change, so StartTask enumerates the source entities and
		/// relationships even as Document gains hubs, links and satellites and loses the sources.
		/// </summary>
		private readonly DataModelDocument OriginalDocument;
		private readonly DataVaultModelBuilderOptions Options;

		/// <summary>
		/// Maps each source entity name to its hub name; AddHubAndSatellite fills it and AddLink
		/// reads it, so every hub has to exist before any link is built.
		/// </summary>
		private readonly Dictionary<string, string> ActionToHub = new Dictionary<string, string>();

		public DataVaultModelBuilder(DataModelDocument document, DataVaultModelBuilderOptions options) : base(document, OperationDescription)
		{
			OriginalDocument = document.CloneWithXmlSerialization(false);
			Options = options;
		}

		public override void StartTask()
		{
			RaiseProgressEvent("Starting Data Vault Model Builder.");

			var byChild = Document.Relationships.GetByChild();
			var byParent = Document.Relationships.GetByParent();

			// Hubs come first because both link passes below resolve their endpoints through
			// ActionToHub.
			EligibleEntities.Where(item => !IsManyToManyLink(byChild, byParent, item.Name)).ForEach(AddHubAndSatellite);

			EligibleEntities.Where(item => IsManyToManyLink(byChild, byParent, item.Name)).ForEach(manyToManyAction =>
			{
				// The two relationships naming the entity as child supply the link's two ends, and
				// the link takes the entity's name: OrderLine with parents Order and Product gives
				// OrderLineLink owned by OrderHub and ProductHub under default suffix naming.
				var relationships = byChild[manyToManyAction.Name];
				var manyToManyRelationship =
					new FlowDocumentItemRelationship
					{
						ParentActionName = relationships[0].ParentActionName,
						ChildActionName = relationships[1].ParentActionName,
					};

				FlowDocumentItemAction many2ManyLink = AddLink(manyToManyRelationship, manyToManyAction.Name);

				if (IsSatelliteNeeded(manyToManyAction))
				{
					FlowDocumentItemAction satellite = BuildSatellite(manyToManyAction);
					AddAction(satellite);
					AddRelationship(many2ManyLink.Name, satellite.Name, RelationshipType.Owned);
				}
			});

			// Remaining relationships become links named Parent_Child when both ends are eligible;
			// those pointing at a many-to-many entity are skipped because that entity is already a
			// link.
			OriginalDocument.Relationships.Where(IsEligible).Where(item => !IsManyToManyLink(byChild, byParent, item.ChildActionName))
				.ForEach(item => AddLink(item));

			// Source entities are removed only after all links have been built from them.
			EligibleEntities.ForEach(Remove);

			NotifyObservers();
			RaiseProgressEvent("Data Vault Model Builder completed.", true);
		}

		/// <summary>
		/// Re-evaluated on each use, since it is a lazy query over the copy.
		/// </summary>
		private IEnumerable<FlowDocumentItemAction> EligibleEntities =>
			OriginalDocument.Entities.Where((item) =>
			{
				var entityType = GetEntityType(item);

				return entityType == DataModelEntityType.Table || entityType == DataModelEntityType.Unknown;
			});
		
		private static bool IsManyToManyLink(Dictionary<string, List<FlowDocumentItemRelationship>> byChild, Dictionary<string, List<FlowDocumentItemRelationship>> byParent, string actionName)
		{
			// Two incoming relationships and no outgoing ones give true; three incoming, or any
			// outgoing, give false.
			return byChild.TryGetValue(actionName, out var child) && child.Count == 2 && !byParent.ContainsKey(actionName);
		}

		private bool IsEligible(FlowDocumentItemAction action)
		{
			var entityType = GetEntityType(action);

			return entityType == DataModelEntityType.Table || entityType == DataModelEntityType.Unknown;
		}

		private bool IsEligible(FlowDocumentItemRelationship relationship)
		{
			return IsEligible(OriginalDocument.Actions[relationship.ParentActionName]) && IsEligible(OriginalDocument.Actions[relationship.ChildActionName]);
		}

		private void AddHubAndSatellite(FlowDocumentItemAction action)
		{
			RaiseProgressEvent($"Processing entity {action.Name}");

			var name = Options.GetName(action.Name, DataModelEntityType.DvHub);

			var pks = GetItemData(action).DbLayout.PrimaryKeyFields.ToArray();

			FlowDocumentItemAction newAction = CreateEntity(name, DataModelEntityType.DvHub);

			DataModelItemDataEntityTable hubItemData = GetItemData(newAction);
			hubItemData.EntityType = DataModelEntityType.DvHub;

			// Primary keys are cloned into the hub as non-key business keys; the surrogate key
			// added below becomes the hub's primary key.
			pks.ForEach(pk =>
			{
				DbLayoutField hubField = pk.CloneWithXmlSerialization(false);
				hubField.IsPrimaryKey = false;
				hubField.ScdFieldType = ScdFieldType.BusinessKey;
				hubItemData.DbLayout.Fields.Add(hubField);

			});

			if (Options.AddLoadSourceFieldToHubs)
			{
				AddField(newAction, Options.LoadSourceDomain);
			}

			if (Options.AddFirstLoadedDateToHubs)
			{
				AddLoadedDateField(newAction, Options.FirstLoadedDateFieldName);
			}

			DbLayoutField surrogateKeyField = BuildSurrogateKey(newAction.Name);
			hubItemData.DbLayout.Fields.Add(surrogateKeyField);

			AddAction(newAction);

			if (IsSatelliteNeeded(action))
			{
				var satellite = BuildSatellite(action);
				AddAction(satellite);
				AddRelationship(newAction.Name, satellite.Name, RelationshipType.Owned);
			}

			ActionToHub[action.Name] = newAction.Name;
		}

		private void AddField(FlowDocumentItemAction action, Domain domain)
		{
			if (domain == null)
			{
				return;
			}

			var entity = GetItemData(action);

			var field = new DbLayoutField()
			{
				Name = domain.Name,
				DataType = domain.DataType,
				Length = domain.Length,
				CoreDbType = domain.CoreDbType
			};

			entity.DbLayout.Fields.Add(field);
		}

		private void AddLoadedDateField(FlowDocumentItemAction action, string name = null)
		{
			var entity = GetItemData(action);

			var field = new DbLayoutField()
			{
				Name = name ?? Options.FirstLoadedDateFieldName,
				DataType = DataType.Date,
				CoreDbType = CoreDbType.SmallDateTime,
			};

			entity.DbLayout.Fields.Add(field);
		}

		private FlowDocumentItemAction BuildSatellite(FlowDocumentItemAction action)
		{
			DataModelItemDataEntityTable itemData = GetItemData(action);

			string name = Options.GetName(action.Name, DataModelEntityType.DvSatellite);

			FlowDocumentItemAction newAction = CreateEntity(name, DataModelEntityType.DvSatellite);
			DataModelItemDataEntityTable satItemData = GetItemData(newAction);
			satItemData.EntityType = DataModelEntityType.DvSatellite;

			// Copies every non-key field of the source into the satellite, adding the same field
			// objects rather than clones as the hub does.
			itemData.DbLayout.DbFields.Where((item) => !item.IsPrimaryKey && !item.IsForeignKey).ForEach((item) =>
			{
				satItemData.DbLayout.Fields.Add(item);
			});

			if (Options.AddLoadSourceFieldToSatellites)
			{
				AddField(newAction, Options.LoadSourceDomain);
			}

			if (Options.AddLoadedDateToSatellites)
			{
				AddLoadedDateField(newAction, Options.LoadedDateFieldName);
			}

			if (Options.AddRecordHashToSatellites)
			{
				AddField(newAction, Options.RecordHashDomain);
			}

			return newAction;
		}

		private bool IsSatelliteNeeded(FlowDocumentItemAction action)
		{
			DataModelItemDataEntityTable itemData = GetItemData(action);

			// A satellite is needed only when some field is neither primary nor foreign key: 2 key
			// fields out of 5 gives true, 3 out of 3 gives false.
			return itemData.DbLayout.DbFields.Count((item) => item.IsPrimaryKey || item.IsForeignKey) < itemData.DbLayout.Fields.Count;
		}

		private DbLayoutField BuildSurrogateKey(string actionName)
		{
			var name = Options.GetSurrogateKeyName(actionName);

			var field = new DbLayoutField()
			{
				ScdFieldType = ScdFieldType.PrimaryKey,
				IsPrimaryKey = true,
				Name = name,
				ColumnName = name
			};

			// Sequential keys are system-generated Int16 integers; any other type gives a
			// fixed-length Char string, 32 characters by default.
			if (Options.SurrogateKeyType == DataVaultSurrogateKeyType.Sequential)
			{
				field.DataType = DataType.Integer;
				field.CoreDbType = CoreDbType.Int16;
				field.IsSystemGenerated = true;
			}
			else
			{
				field.DataType = DataType.String;
				field.CoreDbType = CoreDbType.Char;
				field.Length = Options.HashSurrogateKeyLength;
			}

			return field;
		}

		private FlowDocumentItemAction AddLink(FlowDocumentItemRelationship relationship, string name = null)
		{
			// Both ends are resolved to their hubs through ActionToHub, so each must already have
			// one.
			var parentAction = Document.Actions[ActionToHub[relationship.ParentActionName]];
			var childAction = Document.Actions[ActionToHub[relationship.ChildActionName]];

			if (name == null)
			{
				name = $"{relationship.ParentActionName}_{relationship.ChildActionName}";
			}

			var linkName = Options.GetName(name, DataModelEntityType.DvLink);

			FlowDocumentItemAction newLink = CreateEntity(linkName, DataModelEntityType.DvLink);
			DataModelItemDataEntityTable linkItemData = GetItemData(newLink);
			linkItemData.EntityType = DataModelEntityType.DvLink;

			var linkField = BuildSurrogateKey(newLink.Name);
			linkItemData.DbLayout.Fields.Add(linkField);

			if (Options.AddLoadSourceFieldToLinks)
			{
				AddField(newLink, Options.LoadSourceDomain);
			}

			if (Options.AddFirstLoadedDateToLinks)
			{
				AddLoadedDateField(newLink, Options.FirstLoadedDateFieldName);
			}

			AddAction(newLink);

			AddRelationship(parentAction.Name, newLink.Name, RelationshipType.Owned);

			AddRelationship(childAction.Name, newLink.Name, RelationshipType.Owned);

			return newLink;
		}
	}
}
