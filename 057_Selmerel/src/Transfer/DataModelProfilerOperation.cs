/*
 * Writes profiling results back into a data model document held by the shared context. Each Apply
 * or Reset method first calls SetDataModel, which binds every profiled entity to the document
 * action of the same name. It then creates a DataModelModifier with a label for the change,
 * applies or resets keys through it, and notifies observers once at the end.
 */
using Selmerel.Core;

namespace Selmerel.Transfer;

public class DataModelProfilerOperation
{
	public DataModelProfilerContextBase Context { get; set; }
	public DatabaseInfo DbInfo => Context.DbInfo;

	public const string PrimaryKeyDetection = "PrimaryKeyDetection";
	public const string ForeignKeyDetection = "ForeignKeyDetection";

	public DataModelProfilerOperation(DataModelDocument dataModel, DataModelProfilerContextBase context)
	{
		Context = context;
		// The document is stored on the context, so other code holding the same context sees it
		// too.
		Context.DataModel = dataModel;
	}

	public void SetDataModel(DataModelDocument dataModel)
	{
		Context.DataModel = dataModel;

		Context.DataModel.Actions.ForEach(entity =>
		{
			// Document actions with no profiled entity of the same name are left unbound.
			if (Context.ProfileEntities.TryGet(entity.Name, out var profileEntity))
			{
				profileEntity.SetEntity(entity);
			}
		});
	}

	public void ApplyPrimaryKeys()
	{
		// Rebinding runs before the modifier reads the entities, so they refer to the current
		// document's actions.
		SetDataModel(Context.DataModel);

		var modifier = new DataModelModifier(Context.DataModel, "Primary Key Detection");
		modifier.ApplyPrimaryKeys(Context.ProfileEntities);
		modifier.NotifyObservers();
	}

	public void ApplyPrimaryKeys(IEnumerable<ProfileEntity> entities)
	{
		SetDataModel(Context.DataModel);

		var modifier = new DataModelModifier(Context.DataModel, "Primary Key Conflict Resolution");
		modifier.ApplyPrimaryKeys(entities);
		modifier.NotifyObservers();
	}

	public void ResetPrimaryKeys(IEnumerable<ProfileEntity> entities)
	{
		// With no data model set, the method returns without changes and without notifying
		// observers.
		if (Context.DataModel == null)
		{
			return;
		}

		SetDataModel(Context.DataModel);

		var modifier = new DataModelModifier(Context.DataModel, "Primary Key Conflict Resolution");
		var entityNames = entities.Select(entity => entity.Name).ToList();
		// Actions are chosen by name; any given entity without a matching action has no effect.
		var actionsToReset = Context.DataModel.Actions.Where(action => entityNames.Contains(action.Name)).ToList();

		actionsToReset.ForEach(item => modifier.ResetPrimaryKeys(item));

		modifier.NotifyObservers();
	}

	public void ApplyForeignKeys()
	{
		SetDataModel(Context.DataModel);

		var modifier = new DataModelModifier(Context.DataModel, "Foreign Key Detection");
		modifier.ApplyForeignKeys(Context.ProfileEntities);
		modifier.NotifyObservers();
	}
}
