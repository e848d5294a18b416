/*
 * Adds a load-date key field to the entity table behind the current action through the shared Data
 * Vault builder. The command is enabled only while that table can take such a field and does not
 * have one yet.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
	/// <summary>
	/// This command is used to add Load Date key to a table
	/// </summary>
	public class DataModel2CommandAddLoadDateKey : DataModel2CommandDataVaultAddElement
	{
		public DataModel2CommandAddLoadDateKey()
			: base(ScdFieldType.LoadDateKey)
		{
			Descriptor = Localizable.Commands.DataModelAddLoadDate;
		}

		public override bool Enabled => base.Enabled && !Exists();
		
		protected override void Perform()
		{
			var table = Action?.ItemData as DataModelItemDataEntityTable;
			if (table == null)
			{
				return;
			}
			// The second argument is true only when the table is a reference entity. Observers are
			// notified after the field is added so that views pick up the change.
			Builder.AddEntityLoadDtsKey(table, table.EntityType == DataModelEntityType.ReferenceEntity);
			Builder.Modifier.NotifyObservers();
		}
	}
}
