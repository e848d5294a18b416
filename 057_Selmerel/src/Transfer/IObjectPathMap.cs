/*
 * Internal pairing of a source ObjectPath with a destination ObjectPath, both read-only.
 */
using Selmerel.Core;
using System.Collections.Concurrent;
using System.Data.Common;

namespace Selmerel.Transfer
{
    internal interface IObjectPathMap
    {
        ObjectPath Destination { get; }
        ObjectPath Source { get; }
    }
}
