/*
 * Owner of sync settings that can signal changes and refresh its mapping controls.
 */
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
	public interface ISyncOwner
	{
		DataModelSyncSetting SyncSettings { get; set; }
		
		void RaiseChanged();
		void RefreshMappingControls();
	}
}
