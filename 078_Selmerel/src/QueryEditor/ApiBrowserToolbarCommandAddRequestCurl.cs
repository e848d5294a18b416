/*
 * Defines the drop-down command that adds a request from a curl command, passing
 * ApiBrowserRequestType.CurlCommand to the browser control once a project is open.
 */
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.IDE;


namespace Selmerel.QueryEditor
{
	internal class ApiBrowserToolbarCommandAddRequestCurl : ApiBrowserCommandBase
	{
		#region Constructors

		public ApiBrowserToolbarCommandAddRequestCurl()
		{
			Name = "AddRequestCurl";

			Descriptor = Localizable.Commands.ApiBrowserCommandAddRequestCurl;

			ImageSource btnImage = IconManager.GetImage(Localizable.Images.AddReq);
			MenuImage = btnImage;
			ToolbarImage = btnImage;
		}

		#endregion

		#region Overridden Properties

		/// <summary>
		/// Only the popup state is overridden; Enabled is left to the base class.
		/// </summary>
		public override bool PopupEnabled
		{
			get
			{
				var apiBrowserControl = IdeManager.Instance.GetDockableWindowInnerControl("RESTApiBrowser") as ApiBrowsersControlWPF;
				// Returns false when the "RESTApiBrowser" panel is not open.
				return apiBrowserControl != null && apiBrowserControl.IsRemoveTreeCommandApplicable;
			}
		}

		#endregion

		#region Overridden Methods

		protected override void Perform()
		{
			if (!ApiBrowserBuilder.CheckIfProjectOpen())
				return;

			// Failures in AddNewOperation are caught and shown in an error box, so they do not
			// escape the command.
			try
			{
				apiBrowserControl.AddNewOperation(ApiBrowserRequestType.CurlCommand);
			}
			catch (System.Exception ex)
			{
				InfoBoxWPF.ShowError(ex);
			}
		}

		#endregion
	}
}
