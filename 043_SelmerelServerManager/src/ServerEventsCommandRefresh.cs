/*
 * Manual refresh of the server event list, available only while auto-refresh is off. It sets every
 * order-by entry on the Id field to descending and then reapplies the filter, so the highest Id
 * values come first.
 */
using Selmerel.DataContracts;
using Selmerel.TransferControls;
using Selmerel.Core;
using System;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace  Selmerel.ServerManager
{
	public class ServerEventsCommandRefresh : ServerEventListCommandBase
	{
		public ServerEventsCommandRefresh()
		{
			Descriptor = Commands.ServerEventsCommandRefresh;
			var mc = IconManager.GetImage(Images.Refresh16);
			MenuImage = mc;
			ToolbarImage = mc;
			IsAsync = true;
		}

		public override bool Enabled
		{
			get
			{
				var ev = ServerEventsListControl;
				return ev != null && !ev.IsAutoRefreshOn;
			}
		}
		public override bool PopupEnabled
		{
			get
			{
				return Enabled;
			}
		}
		protected override async System.Threading.Tasks.Task PerformAsync()
		{
			try
			{
				// Other order-by fields keep their own sort order; only entries on Id are changed.
				foreach (var orderByItem in ServerEventsListControl?.ServerEventFilter?.OrderByList)
				{
					if (orderByItem.FieldName == "Id")
					{
						orderByItem.SortOrder = SortOrder.Descending;
					}
				}

				// Reapplies the filter with the changed ordering; errors go to
				// HandleServerException.
				await ServerEventsListControl.ApplyFilterAsync(true);
			}
			catch (Exception ex)
			{
				HandleServerException(ex);
			}
		}
	}
}
