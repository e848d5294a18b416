/*
 * Sets up the table picker so its table info control allows every data model entity type and
 * filters on dimension and fact entities.
 */
using Selmerel.Core;

namespace Selmerel.Controls.DataTransfer.Wizards.Transfer_Wizard_Pages.Wizard_Pages.Database
{
    public partial class PickTableControlWPF
	{
		public PickTableControlWPF()
		{
			InitializeComponent();
			tableInfoControl.DataModelEntityAllowedTypes = new[] {DataModelEntityType.All};
            tableInfoControl.DataModelEntityFilteredTypes = new[] { DataModelEntityType.Dimension, DataModelEntityType.Fact};
		}
	}
}
