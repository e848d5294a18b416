/*
 * A job-list document window narrowed to one virtual model's cache jobs. It supplies a
 * cache-specific list control, takes the filter control out of the window, and reorders the
 * remaining children. It then loads data through the base class after pinning the filter to the
 * model id.
 */
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.ServerManager
{
	public class DocumentWindowVirtualModelCacheMonitor : DocumentWindowJobList, IClusterWindow
	{
		private string VirtualModelName { get; set; }

		private int VirtualModelId { get; set; }

		protected override JobInfoListControl GetListControl()
		{
			return new CacheJobInfoListControl(this);
		}

		protected override void SetupUI()
		{
			jobInfoListControl.ClusterInfo = ClusterInfo;
			// The localized prefix is concatenated with the model name; neither is used as a
			// format string.
			Text = Localizable.Strings.VirtualModelCache + VirtualModelName;
			// The toolbar and then the list control are each moved to child index 0, so the list
			// control ends up frontmost once the filter control has been removed.
			Controls.SetChildIndex(jobInfoListControl.toolBarJobList, 0);
			Controls.Remove(jobFilterControl);
			Controls.SetChildIndex(jobInfoListControl, 0);
		}

		public override async Task ShowDataAsync()
		{
			// The filter must be replaced before the base load runs, because that load reads
			// CurrentView; any earlier view settings are discarded.
			CurrentView = new JobListFilter { VirtualDataModelId = VirtualModelId };
			await base.ShowDataAsync();
		}
	}
}
