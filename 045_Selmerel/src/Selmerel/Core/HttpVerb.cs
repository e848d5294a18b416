/*
 * Four HTTP methods as a serializable enum, named in uppercase.
 */
using System;

namespace Selmerel.Core
{
    [Serializable]
    public enum HttpVerb
    {
        GET, POST, PUT, DELETE
    }
}
