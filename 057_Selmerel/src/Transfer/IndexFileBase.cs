/*
 * Base for index file readers and writers, holding the path of the index file they work on.
 */
using System.IO;
using FileStream = System.IO.FileStream;
using Selmerel.Core;

namespace Selmerel.Transfer;

internal abstract class IndexFileBase : ProcessorBase
{
    protected IndexFileBase(string filePath)
    {
        FilePath = filePath;
    }

    protected string FilePath { get; set; }
}
