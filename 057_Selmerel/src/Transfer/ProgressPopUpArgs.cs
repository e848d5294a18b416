/*
 * Event data carrying a conversion's completion state, files, message and exception text.
 */
using System;

namespace Selmerel.Transfer;

public class ProgressPopUpArgs : EventArgs
{
    public bool Completed;
    public string ConvertedFile;
    public string Exceptions;
    public string Message;

    public string SourceFile;
}
