/*
 * Describes how one data-model entity is loaded from a source: its key fields, field maps, sync
 * source type and destination write strategy. DestinationType works out a default from EntityType
 * on first read and keeps it. Verify checks these settings against the destination model held by
 * the verifier, and against the source model for audit-field CDC, and records errors and warnings
 * instead of throwing. GetOql turns the mapped fields into a select query over SourceEntity.
 */
using Selmerel.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Parsers.Aql;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

public class DataModelEntitySource : NamedBase
{
	public List<string> KeyFields
	{
		get;
		set;
	} = new List<string>();

	public DataModelEntityType EntityType
	{
		get;
		set;
	} = DataModelEntityType.General;

	public DataModelFieldMapList Maps = new();

	public string SourceEntity
	{
		get;
		set;
	}

	public ChangeTypes TriggerActions
	{
		get;
		set;
	} = ChangeTypes.All;

	/// <summary>
	/// Stays null until DestinationType is assigned or first read. After that it holds the chosen
	/// strategy.
	/// </summary>
	private DataModelEntitySyncDestType? _destinationType;

	public DataModelEntitySyncSourceType SyncType
	{
		get;
		set;
	}

	public FilePath CdcInfoDirectory
	{
		get;
		set;
	} = new FilePath();

	public string CdcAuditFieldName
	{
		get;
		set;
	}

	public FilePath UserCreatedFlowPath = new();

	public bool RunUserCreatedFlow
	{
		get;
		set;
	}

	public List<string> VisibleNodes = new();

	/// <summary>
	/// Returns the assigned value if there is one. Otherwise it picks a default from EntityType and
	/// caches it, so a later change to EntityType no longer changes the result. For example, Fact
	/// or Aggregate gives FactTableLoad, Dimension gives DimensionLoad, and anything else gives
	/// Upsert.
	/// </summary>
	public DataModelEntitySyncDestType DestinationType
	{
		get
		{
			if (_destinationType.HasValue)
			{
				return _destinationType.Value;
			}

			switch (EntityType)
			{
				case DataModelEntityType.Fact:
				case DataModelEntityType.Aggregate:
				_destinationType = DataModelEntitySyncDestType.FactTableLoad;
				break;
				case DataModelEntityType.Dimension:
				_destinationType = DataModelEntitySyncDestType.DimensionLoad;
				break;
				default:
				_destinationType = DataModelEntitySyncDestType.Upsert;
				break;
			}

			return _destinationType.Value;
		}
		set
		{
			_destinationType = value;
		}
	}
	/// <summary>
	/// Stops after one error if the entity is not an action in the verifier's model. It also stops
	/// silently for items that are not tables and for lookup tables. Otherwise every later check
	/// runs and adds its own messages, so one call can report several problems.
	/// </summary>
	public virtual void Verify(DataModel2DocumentVerifier verifier, IDataModel sourceDataModel)
	{
		if (!verifier.DataModel.Actions.Contains(Name))
		{
			verifier.AddError(Name, Localization.Localizable.Messages.EntityP0DoesNotExistInDataModel.Text, Name);
			return;
		}

		var action = verifier.DataModel.Actions[Name];

		var itemData = action.ItemData as DataModelItemDataEntityTable;

		if(itemData == null || itemData.DimensionType == DimensionType.LookupTable)
		{
			return;
		}

		// A key field that is missing from the table layout is only a warning. The count-based
		// upsert check further down still counts such fields.
		foreach (var field in KeyFields.Where(field => !itemData.DbLayout.Fields.Contains(field)))
		{
			verifier.AddWarning(Name, Localization.Localizable.Messages.KeyFieldP0DoesNotExistInTheEntity.Text, field);
		}

		// With a null SourceEntity, an audit-field sync matches none of the branches, so no
		// audit-field checks run.
		if (SourceEntity != null && SyncType == DataModelEntitySyncSourceType.CdcAuditField)
		{
			if (string.IsNullOrWhiteSpace(CdcAuditFieldName))
			{
				verifier.AddError(Name, Localization.Localizable.Messages.SyncTypeOfAuditFieldIsSpecified_HoweverNoAuditFieldIsSelected.Text);
			}

			// The audit field is looked up only when the source model is a DataModelDocument.
			// Other IDataModel implementations skip this check.
			if (sourceDataModel is DataModelDocument dataModelDocument)
			{
				// A SourceEntity that is missing from the source model or is not a table is reported
				// as a missing audit field.
				var entity = dataModelDocument.Actions.Contains(SourceEntity)
					? dataModelDocument.Actions[SourceEntity].ItemData as DataModelItemDataEntityTable
					: null;
				if (entity == null || !entity.DbLayout.Fields.Contains(CdcAuditFieldName))
				{
					verifier.AddError(Name, Localization.Localizable.Messages.AuditCDCAuditFieldP0DoesNotExist.Text, CdcAuditFieldName);
				}
			}
		}
		else if (SyncType == DataModelEntitySyncSourceType.TriggerTable
		         && (DestinationType == DataModelEntitySyncDestType.DiffProcessor || DestinationType == DataModelEntitySyncDestType.Upsert))
		{
			if (KeyFields.Count == 0)
			{
				verifier.AddError(Name, Localization.Localizable.Messages.AtLeastOneKeyFieldMustBeSelected.Text);
			}
		}
		else if (SyncType == DataModelEntitySyncSourceType.Custom)
		{
			if (string.IsNullOrEmpty(UserCreatedFlowPath.Path) || !UserCreatedFlowPath.FileExists())
			{
				verifier.AddError(Name, Localization.Localizable.Messages.CustomDataflowPathIsNotValidFilePathOrDoesNotExist.Text);
			}
		}

		// Key fields are matched against the part of each map Name returned by GetRightOf('.').
		// Except uses the default string comparer, so matching is case-sensitive and an unmapped
		// key such as "ID" against a map part "Id" is reported.
		if ((DestinationType == DataModelEntitySyncDestType.DiffProcessor || DestinationType == DataModelEntitySyncDestType.Upsert)
		    && KeyFields.Count > 0)
		{
			var expectedKeyFields = Maps.Select(o => o.Name.GetRightOf('.')).ToList();
			var missingKeyFields = KeyFields.Except(expectedKeyFields).ToList();

			if (missingKeyFields.Count > 0)
			{
				verifier.AddError(Name, Localization.Localizable.Messages.AllPrimaryKeyFieldsMustBeMapped.Text);
			}
		}

		// Only the counts are compared. For example, 3 key fields against a 3-field layout is an
		// error, even if a key name is not one of those fields.
		if (DestinationType == DataModelEntitySyncDestType.Upsert && KeyFields.Count == itemData.DbLayout.Fields.Count)
		{
			verifier.AddError(Name, Localization.Localizable.Messages.AllFieldsCannotBeSelectedForUpsertWriteStrategyInEntitySettings.Text);
		}

		// Only a map with a non-blank Source counts as mapped. Custom sync is exempt because its
		// own dataflow file supplies the work.
		if (itemData.DimensionType == DimensionType.General)
		{
			var mappedItems = Maps.Count(item => !string.IsNullOrWhiteSpace(item.Source));

			if (mappedItems == 0 && SyncType != DataModelEntitySyncSourceType.Custom)
			{
				verifier.AddError(Name, Localization.Localizable.Messages.NoFieldsWereMapped.Text);
			}
		}
	}

	/// <summary>
	/// Each map with a non-blank Source becomes a select item whose expression is the raw Source
	/// text, aliased by Name with dots turned into underscores, so "Customer.Id" becomes
	/// "Customer_Id". If no map has a Source, the select list is empty.
	/// </summary>
	public AqlQuery GetOql()
	{
		var query = new AqlQuery
		{
			From = new AqlFrom
			{
				FromObject = new AeIdentifier(SourceEntity)
			},
			Select = new AqlSelect()
		};

		foreach (var map in Maps.Where(item => !string.IsNullOrWhiteSpace(item.Source)))
		{
			query.Select.Items.Add(new AqlSelectItem
			{
				Expression = new AeSnippet(map.Source),
				Alias = map.Name.Replace('.', '_')
			});
		}

		return query;
	}
}
