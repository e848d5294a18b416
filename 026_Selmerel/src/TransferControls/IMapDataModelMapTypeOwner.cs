/*
 * Owner of a data-model map type that can refresh its mapping controls.
 */
using Selmerel.Transfer;

namespace Selmerel.TransferControls
{
	public interface IMapDataModelMapTypeOwner
	{
		DataModelMapType MapType { get; set; }

		void RefreshMappingControls();
	}
}
