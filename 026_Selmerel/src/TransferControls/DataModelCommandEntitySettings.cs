/*
 * Command that opens the entity settings dialog modally when at most one tree node is selected and
 * a sync setting is loaded.
 */
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.TransferControls
{
	public class DataModelCommandEntitySettings : DataModelSyncMapCommandMapBase
	{
		public DataModelCommandEntitySettings()
		{
			Descriptor = Localizable.Commands.DatamodelBrowserEntitySettings;
			MenuImage = ToolbarImage = IconManager.GetImage(Localizable.Images.SettingsNew);
		}

		/// <summary>
		/// When the browser or tree is missing, the null-conditional count is null and "null &lt;=
		/// 1" is false, so the command is disabled rather than throwing.
		/// </summary>
		public override bool Enabled =>
			LoadSettingsBrowser?.Tree?.SelectedNodesCollection.Count <= 1
			&& LoadSettingsBrowser?.SelectedNodeText != null && LoadSettingsBrowser.SyncSetting != null;

		public override bool PopupEnabled => LoadSettingsBrowser?.Tree?.SelectedNodesCollection.Count <= 1
											 && LoadSettingsBrowser.SyncSetting != null;

		protected override void Perform()
		{
			try
			{
				// Only CPException is shown to the user. Other exceptions propagate to the caller.
				new FormEntitySettings().ShowDialog();
			}
			catch (CPException ex)
			{
				InfoBox.ShowError(Form, ex);
			}
		}
	}
}
