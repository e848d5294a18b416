/*
 * One page of resource catalog entries, with a Count stored separately from the page's list.
 */
using System.ComponentModel.DataAnnotations;

namespace Selmerel.Core
{
    public class GroupPermittedResourcesResponseDTO
    {
        [PersistableColumn]
        public long Count { get; set; }

        [PersistableColumn]
        public List<ResourceCatalogDTO> Data { get; set; }
    }
}
