/*
 * Disposable reader that exposes metadata, a current record and a bool-returning Read step.
 */
namespace Selmerel.Core;

public interface IRecordReader : IDisposable
{
    IMetaObject Meta { get; }
    IDataObject CurrentRecord { get; }
    bool Read();
}
