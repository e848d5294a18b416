/*
 * Commands for a grid of cache jobs. The abstract base reaches the grid by casting ContextControl,
 * and it reads the current job from the Tag of the first selected row. The details command awaits
 * monitoring of that job, and only while the server is set. The refresh command reloads cache
 * infos when the selected IDE document is the cache-info window. Both commands show a
 * ServerException in an error box.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;

using QuaneniaSoftware.UI.WinForms.Controls.Bars;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.ServerManager.Controls;
using Selmerel.Localization;
using Selmerel.WindowsControls;

using static Selmerel.Localization.Localizable;


namespace Selmerel.ServerManager
{
	public abstract class CacheJobListCommandBase : CommandBase
	{
		protected VirtualEntityCacheJobInfoListControl VirtualEntityCacheJobInfoListControl
		{
			get
			{
				return this.JobListGrid.JobInfoListControl;
			}
		}

		protected VirtualEntityCacheJobListGrid JobListGrid
		{
			get
			{
				// `as` gives null when ContextControl is some other control, and the members that
				// go through JobListGrid then throw NullReferenceException.
				return this.ContextControl as VirtualEntityCacheJobListGrid;
			}
		}

		protected JobInfo CurrentJobInfo
		{
			get
			{
				// Indexes SelectedRows[0] with no count check, so call it only once a row is known
				// to be selected. A Tag that is not a JobInfo yields null.
				return (JobListGrid.SelectedRows[0]).Tag as JobInfo;
			}
		}
	}

	public class CacheJobListCommandShowDetails : CacheJobListCommandBase
	{
		public CacheJobListCommandShowDetails()
		{
			Descriptor = Localizable.Commands.ServerJobListCommandShowDetails;
			ToolbarImage = MenuImage = IconManager.GetImage(Images.Properties16);
			IsAsync = true;
		}

		/// <summary>
		/// The count test runs first, and &amp;&amp; short-circuits, so CurrentJobInfo is never
		/// read on an empty selection; more than one selected row also disables the item.
		/// </summary>
		public override bool PopupEnabled => JobListGrid.SelectedRows.Count == 1
						&& CurrentJobInfo != null;

		protected override async Task PerformAsync()
		{
			try
			{
				if (Server == null) return;

				await TransferStarter.MonitorItemAsync(CurrentJobInfo);
			}
			catch (ServerException ex)
			{
				InfoBox.ShowError(Form, ex);
			}
		}
	}

	public class CacheJobListCommandRefreshList : CacheJobListCommandBase
	{
		public CacheJobListCommandRefreshList()
		{
			Descriptor = Localizable.Commands.ServerJobListCommandRefresh;
			ToolbarImage = MenuImage = IconManager.GetImage(Images.Refresh16);
		}

		protected override void Perform()
		{
			try
			{
				// Any other kind of selected document, or none, makes the command do nothing.
				if (IdeManager.SelectedDocument is DocumentWindowEntityCacheInfo doc)
				{
					doc.RefreshCacheInfos();
				}
			}
			catch (ServerException ex)
			{
				InfoBox.ShowError(ex);
			}
		}
	}
}
