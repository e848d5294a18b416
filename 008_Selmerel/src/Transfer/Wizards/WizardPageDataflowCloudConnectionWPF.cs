/*
 * Wizard page for a cloud (web) connection that checks and tests the connection before the wizard
 * may advance. CanMoveNext rejects an enabled proxy that has no address, then runs the editor's
 * live connection test. Only after both pass does it copy the connection into the shared
 * web-connection item and record it in the MRU list.
 */
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.Controls.DataTransfer.Wizards.Flow_Wizards.Contained_Controls.Sources_and_Destinations;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.UserInterface;
using Selmerel.UserInterface.WPF;
using Selmerel.WindowsControls;
using DefaultManager = Selmerel.BaseControls.Common.DefaultManager;
using System;
using System.ComponentModel;
using System.Windows;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer.Wizards
{
	[PageProperties(ImageName = "DatabaseConnectionPage",
					Title = "Cloud Connection Properties",
					Tooltip = "",
					Width = 900)]
	public class WizardPageDataflowCloudConnectionWPF : WizardPageFlowBaseWPF
	{
		protected override Type EditorControlType
			=> typeof(CloudConnectionControl2WPF);

		protected CloudConnectionControl2WPF CloudConnectionControl => editorControl as CloudConnectionControl2WPF;


		public override bool CanMoveNext
		{
			get
			{
				if (CloudConnectionControl.Connection.Proxy.UseProxy && string.IsNullOrEmpty(CloudConnectionControl.Connection.Proxy.ProxyAddress))
				{
					InfoBoxWPF.ShowError(Messages.ProxyURLNeedsToBeProvided.Text);
					return false;
				}

				if (!CloudConnectionControl.TestConnection())
				{
					return false;
				}

				(ItemData as DataflowItemDataSharedWebConnection).WebInfo = CloudConnectionControl.Connection;

				DefaultManager.SaveFTPSourceToMru(CloudConnectionControl.Connection);

				return true;
			}
		}

		/// <summary>
		/// Does nothing, not even the base handling, unless the item is a shared web connection;
		/// otherwise it gives the editor the designer context after the base has run.
		/// </summary>
		protected override void OnActionChanged()
		{
			if (!(ItemData is DataflowItemDataSharedWebConnection))
			{
				return;
			}

			base.OnActionChanged();

			CloudConnectionControl.FileContextProvider = DesignerContext;
		}
	}
}
