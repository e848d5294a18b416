/*
 * Pairs one fact object with the hub objects chosen to be denormalized into it; the constructor
 * stores both as given.
 */
using System.Collections.Generic;
using Selmerel.DataModel;

namespace Selmerel.Transfer
{
    public class HubsToDenormalizeSelection
    {
        public DbMetaObject Fact { get; set; }
        public List<DbMetaObject> Hubs { get; set; }

        public HubsToDenormalizeSelection(DbMetaObject fact, List<DbMetaObject> hubs)
        {
            Fact = fact;
            Hubs = hubs;
        }
    }
}
