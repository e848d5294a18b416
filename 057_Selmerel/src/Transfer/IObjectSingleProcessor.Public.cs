/*
 * Processor that maps one untyped value to an untyped result.
 */
using Selmerel.Core;
using System.Collections.Concurrent;

namespace Selmerel.Transfer
{
    public interface IObjectSingleProcessor : IProcessor
    {
        object Process(object value);
    }
}
