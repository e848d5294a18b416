/*
 * Pairs an item's current name, from NamedBase, with its replacement.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.DataModel.Schema
{
    public class RenameMap : NamedBase
    {
        public string NewName { get; set; } 
    }
}
