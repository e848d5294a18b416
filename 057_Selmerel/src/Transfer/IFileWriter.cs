/*
 * Disposable processor that writes records, with a settable file path.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public interface IFileWriter : IProcessor, IDisposable
    {
        string FilePath { get; set; }

        void Process(RecordObject record);
    }
}
