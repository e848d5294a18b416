using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.DataVault;
using Selmerel.WindowsControls;
using Selmerel.TransferFlowUI;

namespace Selmerel.TransferControls
{
	/// <summary>
	/// Converts a selected Hub that is only connected to the selected Link into a transactional part of that Link.
	/// The Hub's relating key fields are added to the Link, the Hub's Satellites are attached to the Link
	/// and the Hub itself is removed.
	/// </summary>
	class DataModel2CommandConvertToTransactionalLink : DataModel2CommandWithTraversal
	{
		/// <summary>
		/// Only DataModelItemDataEntityTable items count; any other selected action is skipped, so
		/// Link and Hub may be null even when two actions are selected.
		/// </summary>
		private IEnumerable<DataModelItemDataEntityTable> ActionItems => SelectedActions.Select(action => action.ItemData).OfType<DataModelItemDataEntityTable>();

		private DataModelItemDataEntityTable Link => ActionItems.FirstOrDefault(item => item.EntityType == DataModelEntityType.DvLink);

		private DataModelItemDataEntityTable Hub => ActionItems.FirstOrDefault(item => item.EntityType == DataModelEntityType.DvHub);


		public DataModel2CommandConvertToTransactionalLink()
		{
			Descriptor = Localizable.Commands.DatamodelCommandConvertLinkToTransactionalLink;
		}

		/// <summary>
		/// Exactly two selected actions, one Link and one Hub; a second Hub or Link would fill a
		/// slot and leave the other null, which disables the command.
		/// </summary>
		public override bool PopupEnabled => base.PopupEnabled && SelectedActions.Length == 2 && Link != null && Hub != null;
		public override bool Enabled => PopupEnabled;


		protected override void Perform()
		{
			Traverser = new DataModelTraverser<DataModelItemDataEntityTable>(DataModelDocument);
			var relationships = DataModelDocument.Relationships;

			var connectedHubs = Traverser.GetConnectedEntities(Hub, DataModelEntityType.DvLink).ToList();
			// The Hub must reach exactly one Link and it must be the selected one; zero links also
			// fails because FirstOrDefault then gives null.
			if (connectedHubs.Count > 1 || connectedHubs.FirstOrDefault() != Link)
			{
				InfoBoxWPF.ShowError(Localizable.Messages.OnlyHubsInvolvedInUnitOfWorkCanBeMadeTransactional.Text);
				return;
			}

			var satellites = Traverser.GetConnectedEntities(Hub, DataModelEntityType.DvSatellite).ToList();
			var relationship = relationships.GetAllForParentAction(Hub.Name).FirstOrDefault(rel => rel.ChildActionName == Link.Name);

			// This shouldn't really happen anyway.
			if (relationship is null)
			{
				InfoBoxWPF.ShowError(Localizable.Messages.OnlyHubsInvolvedInUnitOfWorkCanBeMadeTransactional.Text);
				return;
			}

			// All edits go through one modifier so the conversion is a single named change that
			// observers see once at the end.
			var modifier = new DataModelModifier(DataModelDocument, "Convert to transactional link");
			
			// Remove Hub to Link relationship
			modifier.Remove(relationship, deleteForeignKeys: true);

			// RelatedEntity Sk toggle mitigation.
			foreach (var field in Hub.DbFields.Where(f => f.ScdFieldType == ScdFieldType.RelatingEntitiesKey))
			{
				// The new Link field is a serialized clone, so edits to it never touch the Hub
				// field being removed; "_Key" is renamed to "Id", e.g. Customer_Key becomes
				// CustomerId.
				var fieldKeyExHub = field.CloneWithXmlSerialization();
				fieldKeyExHub.Name = field.Name.Replace("_Key", "Id");
				fieldKeyExHub.ColumnName = field.ColumnName.Replace("_Key", "Id");
				fieldKeyExHub.ScdFieldType = ScdFieldType.RelatedEntitySk;

				modifier.AddElementToMultipleActions(new[] { Link.Name }, fieldKeyExHub);
			}

			// Runs before the Hub is removed because the satellite lookup and the
			// bridge-relationship cleanup still use the Hub by name.
			TransferSatellitesToLink();

			// Remove Hub
			modifier.Remove(DataModelDocument.Actions[Hub.Name]);
			
			// Observers are notified only after every change is queued, so the diagram never shows
			// a half-converted model.
			modifier.NotifyObservers();

			// Transfer Hub to Satellite relationships to Link
			void TransferSatellitesToLink()
			{
				var handler = new RelationshipSideEffectsHandler(DataModelDocument, modifier);
				var builder = new DataVaultEntityBuilder(DataModelDocument, modifier);

				// Throws if the Link has no RelateEntitiesKey field; the satellites then hang off
				// that key.
				var linkKeyField = Link.DbFields.First(f => f.ScdFieldType == ScdFieldType.RelateEntitiesKey);

				foreach (var satellite in satellites)
				{
					var satLinkRel = builder.GetRelationship(satellite, Link);
					// Identifying, so each satellite's key is taken from the Link key.
					satLinkRel.IsIdentifying = true;
					satLinkRel.Elements.Add(new FlowDocumentRelationshipElement
					{
						ParentElement = linkKeyField.Name,
						ParentElementId = new IdRef(linkKeyField.UniqueId)
					});
					handler.AddRelationship(satLinkRel, HandleCollision);
					handler.AssignRelevantRolesToSideAffectFields();
					
					RemoveBridgeSatelliteRelationships(satellite);
				}
			}

			// Removes relationship between the bridge and the given satellite.
			void RemoveBridgeSatelliteRelationships(INamed satellite)
			{
				// Finds the remaining relationship between the Hub and this satellite; only the
				// first match is removed.
				var rel = relationships.GetAllForActions(new[] { Hub.Name, satellite.Name }.ToList()).FirstOrDefault();
				if (rel is null)
					return;
				
				modifier.Remove(rel, deleteForeignKeys: true);
			}
		}

		/// <summary>
		/// If user verified conversion of bridge to transactional link, this method handles
		/// the Foreign Key Collisions by renaming all the Colliding fields with the name of its parent element.
		/// </summary>
		private bool HandleCollision(ForeignKeyCollisionInfo collisionInfo)
		{
			//Handles FKCollisions by simply renaming the fields to the name of its parent element.
			collisionInfo.CollisionFields.ForEach(f =>
			{
				// A null relationship field gives a null new name.
				f.NewName = f.RelationshipField?.ParentElement;
				f.ResolutionType = ForeignKeyCollisionResolutionType.RenameChildField;	
			});

			return true;		//True means: Dont't show user interface for FK Handling. It can be tweaked after the conversion.
		}
	}
}
