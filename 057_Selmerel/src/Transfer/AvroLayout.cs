/*
 * Describes a hierarchical Avro file layout that works as both a source and a destination. It owns
 * one reader options object and one writer options object, and each of them points back to this
 * layout. Serialization writes them as DefaultReaderOptions and DefaultWriterOptions elements, and
 * their getters cast the base-class fields. Clone builds a fresh layout and copies state into it
 * through Fill.
 */
using System.Diagnostics;
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Transfer;

[Serializable]
[DebuggerTypeProxy(typeof(BaseLayoutDebugView))]
public class AvroLayout : FileLayout, ISourceLayout, IDestinationLayout
{
    public AvroLayout()
    {
        IsHierarchicalFile = true;
        _ReaderOptions     = new AvroReaderOptions();
        _WriterOptions     = new AvroWriterOptions();

        // These back-references let each options object reach the layout that owns it, and they
        // are set for every new instance.
        _ReaderOptions.Layout = this;
        _WriterOptions.Layout = this;
    }


    [XmlElement("DefaultReaderOptions")]
    public AvroReaderOptions ReaderOptions
    {
        get => (AvroReaderOptions)_ReaderOptions;
        set => _ReaderOptions = value;
    }


    [XmlElement("DefaultWriterOptions")]
    public AvroWriterOptions WriterOptions
    {
        get => (AvroWriterOptions)_WriterOptions;
        set => _WriterOptions = value;
    }

    public override RecordType RecordType
    {
        get { return RecordType.Avro; }
    }


    public override bool IsTreeLayout
    {
        get { return true; }
    }


    public override BaseLayout CreateLayout()
    {
        return new AvroLayout();
    }


    public override BaseField CreateField()
    {
        return new AvroLayoutField();
    }


    public override BaseLayout Clone()
    {
        AvroLayout newLayout = new AvroLayout();
        newLayout.Fill(this);

        return newLayout;
    }
}
