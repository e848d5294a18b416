/*
 * Internal processor that yields ObjectKey values through ReadNext and PeekNext, with a count and
 * a non-generic enumerator.
 */
using Selmerel.Core;
using System.Collections;
using System.Collections.Concurrent;

namespace Selmerel.Transfer
{
    internal interface IIndexKeyReader : IProcessor
    {
        int Count { get; }
        IEnumerator GetEnumerator();
        ObjectKey ReadNext();
        ObjectKey PeekNext();
    }
}
