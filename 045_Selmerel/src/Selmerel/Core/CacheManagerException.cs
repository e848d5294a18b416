/*
 * Exception that Cache throws when ReloadIfStale leaves no value for a cached key.
 */
using System;

namespace Selmerel.Core;

[Serializable]
public class CacheManagerException : CPException
{
    public CacheManagerException(string message) : base(message)
    {
    }


    public CacheManagerException(string message, Exception exception) : base(message, exception)
    {
    }
}
