/*
 * Event data reporting read progress: percentage, scale factor, completion, source and converted
 * files, and collected transfer exceptions.
 */
using System;
using System.Collections.Generic;

namespace Selmerel.Transfer;

public class ReadProgressEventArgs : EventArgs
{
    public bool Completed;
    public string ConvertedFile;
    public List<TransferException> Exceptions = new List<TransferException>();
    public int PercentageComplated;
    public double ScaleFactor;
    public string SourceFile;
}
