/*
 * Reads a data object described by a meta object, from either a stream or a string sample.
 */
using System.IO;
using Selmerel.Core;

namespace Selmerel.Transfer.Rest
{
    public interface IDataReaderRest
    {
        IDataObject Read(Stream stream, IMetaObject obj);
        IDataObject Read(string sample, IMetaObject obj);
    }
}
