/*
 * Owner of a data-model map that can signal changes and refresh its mapping controls.
 */
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
	public interface IMapOwner
	{
		DataModelMap Map { get; set; }

		void RaiseChanged();
		void RefreshMappingControls();
	}
}
