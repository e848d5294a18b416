/*
 * Defines the default command of the add-request split button. After checking that a project is
 * open, it asks the browser control to add a new operation with ApiBrowserRequestType.CurlCommand
 * and shows any exception in an error box.
 */
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using Selmerel.IDE;


namespace Selmerel.QueryEditor
{
	internal class ApiBrowserToolbarCommandAdd : ApiBrowserCommandBase
	{
		#region Constructors

		public ApiBrowserToolbarCommandAdd()
		{
			Name = "Add";

			Descriptor = Localizable.Commands.ApiBrowserCommandAdd;

			ImageSource btnImage = IconManager.GetImage(Localizable.Images.AddReq);
			MenuImage = btnImage;
			ToolbarImage = btnImage;
		}

		#endregion

		#region Overridden Properties

		public override bool Enabled
		{
			get
			{
				var apiBrowserControl = IdeManager.Instance.GetDockableWindowInnerControl("RESTApiBrowser") as ApiBrowsersControlWPF;
				// Like the sibling commands, this reports disabled when the
				// "RESTApiBrowser" panel does not exist.
				return apiBrowserControl != null && apiBrowserControl.IsRemoveTreeCommandApplicable;
			}
		}

		#endregion

		#region Overridden Methods

		protected override void Perform()
		{
			// Without an open project the click does nothing.
			if (!ApiBrowserBuilder.CheckIfProjectOpen())
				return;

			try
			{
				apiBrowserControl.AddNewOperation(ApiBrowserRequestType.CurlCommand);
			}
			catch (System.Exception ex)
			{
				// Errors from adding are reported to the user instead of escaping the command.
				InfoBoxWPF.ShowError(ex);
			}
		}

		#endregion
	}
}
