/*
 * Internal user cache reached by three keys (id, Username, UserEmail); RemoveFromCache accepts
 * either an id or a plain string user name.
 */
using System.Collections.Concurrent;
using Selmerel.Core;
#nullable enable
namespace Selmerel.Transfer.Server;

internal interface IUserCache
{
    User GetOrAdd(long id);
    User GetOrAdd(Username userName);
    User GetOrAdd(UserEmail email);
    void RemoveFromCache(long id);
    void RemoveFromCache(string userName);
    void MaintainCache();
}
