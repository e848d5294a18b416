/*
 * Lists four paging styles for REST requests: none, page numbers, item number ranges and next-page
 * URLs, each labelled through Description text.
 */
using System;
using System.ComponentModel;
using System.Net.Http;
using System.Xml.Serialization;
using Selmerel.Core;
using Newtonsoft.Json.Linq;

namespace Selmerel.Transfer.Dataflow
{
    public enum RestPagingPattern
    {
        [Description("No Paging")]
        NoPaging,
        [Description("Page Number")]
        NextPageNumber,
        [Description("Item Number Range")]
        ItemNumRange,
        [Description("Next Page Url")]
        NextPageUrl
    }
}
