/*
 * Query filter over the McpGroup table that matches rows by Id and by Name.
 */
using System;
using Selmerel.Core;

namespace Selmerel.DataTransfer
{
    [PersistableTable("McpGroup")]
    public class McpGroupFilter : PersistableFilterBase
    {
        [PersistableFilterColumn]
        public Guid? Id { get; set; }

        [PersistableFilterColumn]
        public string Name { get; set; }
    }
}
