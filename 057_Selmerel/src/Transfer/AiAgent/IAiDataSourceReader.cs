/*
 * Disposable processor that hands out one data item per GetNextItem call.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Transfer.AiAgent;

public interface IAiDataSourceReader : IProcessor, IDisposable
{
    CDataObject GetNextItem();
}
