using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	/// <summary>
	/// Command to enable/disable link creation in a data model view via dragging.
	/// </summary>
	public class DataModel2CommandEnableContainmentLinking : DataModel2CommandToggleDrag
	{
		public DataModel2CommandEnableContainmentLinking()
		{
			Descriptor = Localizable.Commands.DataModelCommandEnableContainmentLinking;
			ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.DataModelIdentifyingRelationship);
		}

		/// <summary>
		/// Enable link creation.
		/// </summary>
		protected override void Perform()
		{
			// A second click on the checked command sets the mode back to None instead of setting
			// Containment again.
			DataModelView.LinkMode = Checked ? LinkMode.None :  LinkMode.Containment;
			// LinkModeDefault is kept in step with the chosen mode.
			DataModelView.LinkModeDefault = DataModelView.LinkMode;
		}

		public override bool Checked
		{
			get
			{
				var dataModelView = DataModelView;
				return dataModelView is not null && dataModelView.LinkMode == LinkMode.Containment;
			}
		}
	}
}
