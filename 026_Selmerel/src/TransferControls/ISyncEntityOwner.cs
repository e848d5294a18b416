/*
 * Owner of sync settings and a single entity sync entry, able to refresh its mapping controls.
 */
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
	public interface ISyncEntityOwner
	{
		DataModelSyncSetting SyncSettings { get; set; }
		DataModelEntitySync  Entity       { get; set; }

		void RefreshMappingControls();
	}
}
