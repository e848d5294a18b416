/*
 * Defines the toolbar command that edits the current API set's properties. It sets no Name and no
 * menu image, only a toolbar image.
 */
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.IDE;


namespace Selmerel.QueryEditor
{
	internal class ApiBrowserToolbarCommandEditProperties : ApiBrowserCommandBase
	{
		#region Constructors

		public ApiBrowserToolbarCommandEditProperties()
		{
			Descriptor = Localizable.Commands.ApiBrowserCommandProperties;

			ToolbarImage = IconManager.GetImage(Localizable.Images.EditProp);
		}

		#endregion

		#region Overridden Properties

		public override bool Enabled
		{
			get
			{
				// Both the base rule and the panel check must hold.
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
			if (!ApiBrowserBuilder.CheckIfProjectOpen())
				return;

			// The RESTApiBrowser panel is brought up before EditProperties runs, and only when a
			// project is open.
			IdeManager.Instance.ActivateDockableWindow("RESTApiBrowser", false);

			apiBrowserControl.EditProperties();
		}

		#endregion
	}
}
