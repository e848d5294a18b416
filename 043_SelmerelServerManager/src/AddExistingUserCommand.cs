/*
 * Command that, when performed, asks its user management control to add existing users. Its
 * constructor sets the command name, the localized descriptor and the same add icon for both the
 * menu and the toolbar image.
 */
using Selmerel.Core;

using Selmerel.Localization;

using Selmerel.WindowsControls;

namespace Selmerel.ServerManager
{
	public class AddExistingUserCommand : ClientUserCommandBase
	{
		#region Constructors

		/// <summary>
		/// Default command class constructor.
		/// </summary>
		public AddExistingUserCommand()
		{
			Name = "SelmerelAddExistingUserCommand";
			Descriptor = Selmerel.Localization.Localizable.Commands.AddExistingUsers;

			var image = IconManager.GetImage(Localizable.Images.Add);
			object selmerelImage = image;

			MenuImage = image;
			ToolbarImage = selmerelImage;
		}

		#endregion

		/// <summary>
		/// Overrides the base to report true, so this command is always marked as usable from popup
		/// menus.
		/// </summary>
		public override bool PopupEnabled => true;

		/// <summary>
		/// Executes command.
		/// </summary>
		protected override void Perform()
		{
			userManagementControl.AddExistingUsers();
		}
	}
}
