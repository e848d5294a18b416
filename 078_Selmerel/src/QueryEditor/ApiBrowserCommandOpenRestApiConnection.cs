/*
 * Defines the toolbar command that opens the REST API connection tied to the browser's current API
 * set. It is enabled only while the RESTApiBrowser panel is present and
 * IsRemoveTreeCommandApplicable holds.
 */
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.IDE;


namespace Selmerel.QueryEditor {
	
	internal class ApiBrowserCommandOpenRestApiConnection : ApiBrowserCommandBase
	{
		#region Constructors

		public ApiBrowserCommandOpenRestApiConnection()
		{
			Name = "OpenRestApiConnection";

			Descriptor = Localizable.Commands.ApiBrowserCommandOpenRestApiConnection;

			ImageSource btnImage = IconManager.GetImage(Localizable.Images.RestConnection);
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
				// A missing panel makes the null-conditional yield null, which the ?? operator
				// turns into false.
				return apiBrowserControl?.IsRemoveTreeCommandApplicable ?? false;
			}
		}

		#endregion

		#region Overridden Methods

		protected override void Perform()
		{
			// The click does nothing unless ApiBrowserBuilder reports an open project.
			if (!ApiBrowserBuilder.CheckIfProjectOpen())
				return;

			apiBrowserControl.OpenRestApiConnection();

		}

		#endregion
	}
}
