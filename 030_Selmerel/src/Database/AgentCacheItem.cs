/*
 * Holds one cached database object with the provider type and session of the client that added it,
 * disposing that object when the item is disposed and recording when it was last used.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Database;

internal class AgentCacheItem : DisposableBase
{
    public Guid Guild { get; set; }
    public IDisposable DbObject { get; set; }
    public DateTime LastAccessed { get; set; }
    public DataProviderType ProviderType { get; set; }
    public Guid ClientSessionId { get; set; }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            DbObject?.Dispose();
        }
        base.Dispose(disposing);
    }

    public void Touch()
    {
        // Local time, not UTC.
        LastAccessed = DateTime.Now;
    }
}
