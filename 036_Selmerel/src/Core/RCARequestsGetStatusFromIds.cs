/*
 * Pairs a request's Status text with the Purpose given for it.
 */
using System.ComponentModel.DataAnnotations;

namespace Selmerel.Core
{
    public class RCARequestsGetStatusFromIds
    {
        public string Status { get; set; }

        public string Purpose { get; set; }
    }
}
