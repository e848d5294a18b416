/*
 * A data-model command that is enabled in menus and popups alike and builds the information-vault
 * form when run. Any exception from the build is shown in an error box instead of being passed on.
 */
using Selmerel.IDE;
using Selmerel.WindowsControls;
using Selmerel.Localization;
using Selmerel.Core;

namespace Selmerel.TransferControls
{
	public class DataVault2CommandBuildInformationVaultModel : DataModelGeneralCommandBase
	{
		public DataVault2CommandBuildInformationVaultModel()
		{
			Descriptor = Localizable.Commands.DataModelCommandBuildInformationVaultModel;
			var menuImage = IconManager.GetImage(Localizable.Images.ProjectDocumentation);
			var toolbarImage = menuImage;
			MenuImage = menuImage;
			ToolbarImage = toolbarImage;
		}

        public override bool PopupEnabled => true;
		public override bool Enabled => true;

		protected override void Perform()
		{
			try
			{
				InformationVaultFormBuilder.Build();
			}
			catch (System.Exception e)
			{
				InfoBoxWPF.ShowError(e);
			}
		}
	}
}
