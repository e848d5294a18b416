/*
 * Holds REST paging settings and checks them. Validate returns a success flag and a message, and
 * only the NextPageUrl pattern has a rule.
 */
using System.Collections.Generic;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer.Rest
{
    public class ApiPagingInfo
    {
        public RestPagingPattern PagingPattern { get; set; }
        public int StartPageOrItemNumber { get; set; } = 1;
        public int EndPageOrItemNumber { get; set; }
        public int RangeSizeForGet { get; set; }
        public List<string> HeaderFields { get; set; }
        public List<string> BodyFields { get; set; }
        public PagingParameter PagingFieldInfo { get; set; }
        public string RepeatingNodePath { get; set; }

        public static (bool validated, string message) Validate(ApiPagingInfo pagingInfo)
        {
            bool validated = true;
            string message = string.Empty;

            if (pagingInfo.PagingPattern == RestPagingPattern.NoPaging)
                return (validated, message);

            // NextPageUrl needs a pagination field with a non-empty name, and a null
            // PagingFieldInfo fails the same way; every other pattern passes with an empty
            // message.
            if (pagingInfo.PagingPattern == RestPagingPattern.NextPageUrl)
            {
                if (string.IsNullOrEmpty(pagingInfo.PagingFieldInfo?.Name))
                {
                    message = "Please select PaginationField.";
                    validated = false;
                } 
            }
            return (validated, message);
        }
    }
}
