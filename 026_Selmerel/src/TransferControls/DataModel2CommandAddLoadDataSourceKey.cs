using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
	/// <summary>
	/// This command is used to add Load Data Source key to a table
	/// </summary>
	public class DataModel2CommandAddLoadDataSourceKey : DataModel2CommandDataVaultAddElement
	{
		public DataModel2CommandAddLoadDataSourceKey()
			: base(ScdFieldType.LoadSourceKey)
		{
			Descriptor = Localizable.Commands.DataModelAddLoadDataSource;
		}

		public override bool Enabled => base.Enabled && !Exists();
		
		protected override void Perform()
		{
			var table = Action?.ItemData as DataModelItemDataEntityTable;
			if (table == null)
			{
				return;
			}
			// Adds the load source key; the change appears only after the notification below.
			Builder.AddEntityLoadSourceKey(table);
			Builder.Modifier.NotifyObservers();
		}
	}
}
