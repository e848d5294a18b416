/*
 * Keeps pending AsyncRequest objects keyed by an int param under one lock, so register, remove,
 * lookup and snapshot calls all work on a consistent dictionary. A response is matched to its
 * request through the params of its items, or through the key -1 when the response is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace JaldaLin;

public class AsyncRequestRegistry
{
    private readonly Dictionary<int, AsyncRequest> _data;
    private readonly object _locker = new();

    public AsyncRequestRegistry()
    {
        _data = new Dictionary<int, AsyncRequest>();
    }

    public void Register(int param, AsyncRequest request)
    {
        lock (_locker)
        {
            // A duplicate key breaks into an attached debugger and then throws, so the first
            // registration stays in place.
            if (_data.ContainsKey(param))
            {
                System.Diagnostics.Debugger.Break();
                throw new Exception($"Async request {param} already exists!");
            }
            _data.Add(param, request);
        }
    }

    public void UnRegister(int param)
    {
        lock (_locker)
        {
            _data.Remove(param);
        }
    }

    public AsyncRequest Get(CoreServiceResponse response)
    {
        lock (_locker)
        {
            // An empty response can only match a request registered under -1. Without one, null is
            // returned.
            if (response.Count == 0)
            {
                if (_data.ContainsKey(-1))
                {
                    return _data[-1];
                }
            }
            else
            {
                // The first item whose Param is registered wins, and later items are not checked.
                foreach (var item in response)
                {
                    var param = item.Param;
                    if (_data.ContainsKey(param))
                    {
                        return _data[param];
                    }
                }
            }
            
            return null;
        }
    }

    public IEnumerable<AsyncRequest> GetAll()
    {
        lock (_locker)
        {
            // A copied list is returned, so callers can enumerate it without holding the lock.
            return _data.Values.ToList();
        }
    }
}
