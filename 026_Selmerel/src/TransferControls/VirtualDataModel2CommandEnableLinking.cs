using Selmerel.Localization;
using Selmerel.WindowsControls;

namespace Selmerel.TransferControls
{
	/// <summary>
	/// Command to enable/disable link creation in a virtual data model view via dragging.
	/// </summary>
	public class VirtualDataModel2CommandEnableLinking : DataModel2CommandToggleDrag
	{
		public VirtualDataModel2CommandEnableLinking()
		{
			Descriptor = Localizable.Commands.VirtualDataModelCommandEnableLinking;
			ToolbarImage = MenuImage = IconManager.GetImage(Localizable.Images.RLink16);
		}

		/// <summary>
		/// Enable link creation.
		/// </summary>
		protected override void Perform()
		{
			// Same toggle as the plain linking command: a second click returns to None instead of
			// setting Reference again.
			DataModelView.LinkMode = Checked ? LinkMode.None : LinkMode.Reference;
			// The default mirrors the new mode.
			DataModelView.LinkModeDefault = DataModelView.LinkMode;
		}


		public override bool Checked
		{
			get
			{
				var dataModelView = DataModelView;
				return dataModelView is not null && dataModelView.LinkMode == LinkMode.Reference;
			}
		}
	}
}
