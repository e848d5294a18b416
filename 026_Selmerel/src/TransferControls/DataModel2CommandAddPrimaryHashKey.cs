/*
 * Adds a primary hash key field to the entity table behind the current action, tagged with
 * ScdFieldType.PrimaryHashKey. The command is offered only while the table allows that field type
 * and has none.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.DataVault;

namespace Selmerel.TransferControls
{
	/// <summary>
	/// This command is used to add Primary Hash Key to a table
	/// </summary>
	public class DataModel2CommandAddPrimaryHashKey : DataModel2CommandDataVaultAddElement
	{
		public DataModel2CommandAddPrimaryHashKey()
			: base(ScdFieldType.PrimaryHashKey)
		{
			Descriptor = Localizable.Commands.DataModelAddPrimaryHash;
		}

		public override bool Enabled => base.Enabled && !Exists();
		
		protected override void Perform()
		{
			var table = Action?.ItemData as DataModelItemDataEntityTable;
			if (table == null)
			{
				return;
			}
			// The field name is the table name with the options' surrogate key suffix appended.
			// For example, table "Customer" with suffix "_HK" gives "Customer_HK".
			var hashField = DataVaultEntityBuilder.GetHashKeyField(table.Name + Options.SurrogateKeySuffix, table.DbInfo);
			
			// The PrimaryHashKey tag here is the same type that Exists looks for, so after this
			// runs the command turns itself off for this table.
			Builder.AddField(
				field: hashField,
				itemData: table,
				options: new FieldOptions(true, ScdFieldType.PrimaryHashKey, false, hashField.Name));
			
			Builder.Modifier.NotifyObservers();
		}
	}
}
