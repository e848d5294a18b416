using System;

namespace Selmerel.Transfer.UiSupport;

/// <summary>
/// Names the file format a reader class reads.
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = false)]
internal sealed class ReaderForAttribute : Attribute
{
    public ReaderForAttribute(FileFormatType format)
    {
        Format = format;
    }

    public FileFormatType Format { get; }
}
