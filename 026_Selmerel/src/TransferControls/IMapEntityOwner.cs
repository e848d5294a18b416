/*
 * Owner holding a map and a single entity map, able to refresh its mapping controls.
 */
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
	public interface IMapEntityOwner
	{
		DataModelMap       Map    { get; set; }
		DataModelEntityMap Entity { get; set; }

		void RefreshMappingControls();
	}
}
