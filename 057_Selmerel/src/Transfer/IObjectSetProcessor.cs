/*
 * Processor that takes one untyped task object per Process call and returns nothing.
 */
using Selmerel.Core;
using System.Collections.Concurrent;

namespace Selmerel.Transfer
{
    public interface IObjectSetProcessor : IProcessor
    {
        void Process(object task);
    }
}
