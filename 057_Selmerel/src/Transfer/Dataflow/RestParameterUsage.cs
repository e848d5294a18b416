/*
 * Names four places a REST parameter can go: query, header, URL or cookie, each with lowercase
 * Description text.
 */
using System.ComponentModel;
using System.Net;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow
{
    public enum RestParameterUsage
    {
        [Description("query")]
        Query,
        [Description("header")]
        Header,
        [Description("url")]
        Url,
        [Description("cookie")]
        Cookie
    }

}
