/*
 * ETag cache keyed by string: read an etag, or data with a flow runtime context, deposit or remove
 * an item, or flush.
 */
using Selmerel.Transfer;

namespace Selmerel.Transfer.Server;

public interface IEtagCache
{
    string GetEtag(string key);

    public RecordObject GetData(string key, IFlowRuntimeContext context);

    void Deposit(string key, ETagCachedItem item);

    void Remove(string key);

    void Flush();
}
