/*
 * Carries skip and take counts plus search text for a query on a group's permitted resources.
 */
using System.ComponentModel.DataAnnotations;

namespace Selmerel.Core
{
    public class GroupPermittedResourcesRequestDTO
    {
        [PersistableColumn]
        public long Skip { get; set; }

        [PersistableColumn]
        public long Take { get; set; }

        [PersistableColumn]
        public string SearchedText { get; set; }
    }
}
