/*
 * Layout for reading markdown files. Each constructor creates markdown reader options and plain
 * file writer options and links both back to the layout, including the one that builds from a meta
 * object. The layout never reports itself as a tree, and Clone copies state through Fill into a
 * new instance.
 */
using System;
using Selmerel.Core;
using System.Diagnostics;
using System.Xml.Serialization;

namespace Selmerel.Transfer;

/// <summary>
/// Represents the layout definition of markdown files.
/// </summary>
/// <remarks>
/// This class contains all the information needed to read markdown files.
/// </remarks>
[Serializable]
[DebuggerTypeProxy(typeof(BaseLayoutDebugView))]
public class MarkdownLayout : FileLayout, ISourceLayout, ISupportsDataContext
{
    public MarkdownLayout()
        : base()
    {
        _ReaderOptions = new MarkdownReaderOptions();
        _WriterOptions = new FileWriterOptions();
        // The back-links let each options object reach the layout it belongs to.
        _ReaderOptions.Layout = this;
        _WriterOptions.Layout = this;
    }

    public MarkdownLayout(IMetaObject meta)
        : base(meta)
    {
        _ReaderOptions = new MarkdownReaderOptions();
        _WriterOptions = new FileWriterOptions();
        _ReaderOptions.Layout = this;
        _WriterOptions.Layout = this;
    }

    public override RecordType RecordType => RecordType.Markdown;
    public override bool IsTreeLayout => false;

    [XmlElement("DefaultReaderOptions")]
    public MarkdownReaderOptions ReaderOptions
    {
        get { return (MarkdownReaderOptions)_ReaderOptions; }
        set { _ReaderOptions = value; }
    }

    /// <summary>
    /// Declared with new, this hides an inherited member of the same name and casts the shared
    /// writer options field to FileWriterOptions.
    /// </summary>
    [XmlElement("DefaultWriterOptions")]
    public new FileWriterOptions WriterOptions
    {
        get { return (FileWriterOptions)_WriterOptions; }
        set { _WriterOptions = value; }
    }

    public string Topic { get; set; }

    public bool HasContext { get; set; }

    public override BaseLayout CreateLayout()
    {
        return new MarkdownLayout();
    }

    public override BaseField CreateField()
    {
        return new MarkdownLayoutField();
    }

    /// <summary>
    /// The copy is built through the default constructor, so it gets its own options objects before
    /// Fill copies state from this layout.
    /// </summary>
    public override BaseLayout Clone()
    {
        MarkdownLayout copy = new MarkdownLayout();
        copy.Fill(this);
        return copy;
    }
}
