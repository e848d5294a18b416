using Selmerel.Core;
using System;
using System.Diagnostics;

namespace Selmerel.Transfer;

/// <summary>
/// Represents a field of a file layout of markdown files.
/// </summary>
/// <remarks>
/// An instance of this class stores layout information of a field in markdown layouts,
/// such as name, data type, length and various options affecting some aspects of reading operations.
/// </remarks>
[DebuggerTypeProxy(typeof(BaseFieldDebugView))]
[Serializable]
public class MarkdownLayoutField : FileField
{
    /// <summary>
    /// Constructors only forward to the base field; a markdown field adds no state of its own.
    /// </summary>
    public MarkdownLayoutField()
        : base()
    {
    }

    public MarkdownLayoutField(MarkdownLayoutField other)
        : base(other)
    {
    }

    internal MarkdownLayoutField(IMetaElement element)
        : base(element)
    {
    }

    /// <summary>
    /// Copies from any field type, so fields of another layout kind can be turned into markdown
    /// fields.
    /// </summary>
    public MarkdownLayoutField(BaseField source)
		: base(source)
	{
	}
}
