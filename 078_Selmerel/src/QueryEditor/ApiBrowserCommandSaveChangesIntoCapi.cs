/*
 * Defines the toolbar command that saves the API set shown in the selected pane through the
 * browser control's SaveCurrentApiSet. It is enabled when base.Enabled holds and the
 * RESTApiBrowser panel reports IsRemoveTreeCommandApplicable.
 */
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.IDE;


namespace Selmerel.QueryEditor {
	
	internal class ApiBrowserCommandSaveChangesIntoCapi : ApiBrowserCommandBase
	{
		#region Constructors

		public ApiBrowserCommandSaveChangesIntoCapi()
		{
			Name = "SaveChangesIntoCapi";

			Descriptor = Localizable.Commands.SaveChangeIntoCAPI;

			ImageSource btnImage = IconManager.GetImage(Localizable.Images.SaveCapi);
			MenuImage = btnImage;
			ToolbarImage = btnImage;
		}

		#endregion

		#region Overridden Properties

		public override bool Enabled
		{
			get
			{
				return base.Enabled && PopupEnabled;
			}
		}

		public override bool PopupEnabled
		{
			get
			{
				var apiBrowserControl = IdeManager.Instance.GetDockableWindowInnerControl("RESTApiBrowser") as ApiBrowsersControlWPF;
				return apiBrowserControl?.IsRemoveTreeCommandApplicable ?? false;
			}
		}

		#endregion

		#region Overridden Methods

		protected override void Perform()
		{
			// The pane's API set is read at the moment of the click, so the set that is saved
			// belongs to whichever pane is selected then.
			apiBrowserControl.SaveCurrentApiSet(apiBrowserControl.SelectedPaneApiSet);
		}

		#endregion
	}
}
