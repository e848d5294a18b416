/*
 * Defines the drop-down command that adds a hand-entered request, passing
 * ApiBrowserRequestType.ManualEntry to the browser control once a project is open. Only
 * PopupEnabled is overridden, checking the RESTApiBrowser panel and IsRemoveTreeCommandApplicable,
 * so Enabled comes from the base class.
 */
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.IDE;


namespace Selmerel.QueryEditor
{
	internal class ApiBrowserToolbarCommandAddRequest : ApiBrowserCommandBase
	{
		#region Constructors

		public ApiBrowserToolbarCommandAddRequest()
		{
			Name = "AddRequest";

			Descriptor = Localizable.Commands.ApiBrowserCommandAddRequest;

			ImageSource btnImage = IconManager.GetImage(Localizable.Images.AddReq);
			MenuImage = btnImage;
			ToolbarImage = btnImage;
		}

		#endregion

		#region Overridden Properties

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

			// Any exception while adding is shown to the user rather than left to escape.
			try
			{
				apiBrowserControl.AddNewOperation(ApiBrowserRequestType.ManualEntry);
			}
			catch (System.Exception ex)
			{
				InfoBoxWPF.ShowError(ex);
			}
		}

		#endregion
	}
}
