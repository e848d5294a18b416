/*
 * Object processor with a Read method returning an untyped object.
 */
using Selmerel.Core;
using System.Collections.Concurrent;

namespace Selmerel.Transfer
{
    public interface IObjectReader : IObjectProcessor
    {
        #region Methods
        object Read();
        #endregion
    }
}
