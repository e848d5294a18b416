/*
 * Data model page for the destination side; it binds the base page's layout to the setting's
 * destination, which OnSettingChanged then shows in the controls.
 */
using QuaneniaSoftware.UIStudio.Bar;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties( ImageName = nameof(Resources.TreeLayoutPage), Title = "Data Model Destination", Tooltip = "Data Model Destination" )]
	public partial class WizardPageDataModelDestination : WizardPageDataModelBase
    {
        public WizardPageDataModelDestination()
        {
            InitializeComponent();
        }

        public override void SetDataModelLayout()
        {
            DataModelLayout = Setting.Destination;
        }
    }
}
