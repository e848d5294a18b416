/*
 * Layout for reading and writing parquet files, backed by parquet reader and writer options that
 * each point back to the layout. The typed option properties cast the shared base fields, and
 * Clone builds a fresh layout and fills it from this one.
 */
using System.Diagnostics;
using System.Xml.Serialization;

namespace Selmerel.Transfer;

/// <summary>
/// Represents the layout definition of parquet files.
/// </summary>
/// <remarks>
/// This class contains all the information needed to read or write parquet files.
/// </remarks>
[System.Diagnostics.DebuggerTypeProxy(typeof(BaseLayoutDebugView))]
[System.Serializable]
public class ParquetLayout : FileLayout, ISourceLayout, IDestinationLayout
{
    public ParquetLayout() : base()
    {
        // Options are created here and linked back so the base class fields always hold
        // parquet-specific option types.
        _ReaderOptions = new ParquetReaderOptions();
        _WriterOptions = new ParquetWriterOptions();
        _ReaderOptions.Layout = this;
        _WriterOptions.Layout = this;
    }

    public override RecordType RecordType => RecordType.Parquet;

    [XmlElement("DefaultReaderOptions")]
    public ParquetReaderOptions ReaderOptions
    {
        get { return (ParquetReaderOptions)_ReaderOptions; }
        set { _ReaderOptions = value; }
    }

    [XmlElement("DefaultWriterOptions")]
    public ParquetWriterOptions WriterOptions
    {
        get { return (ParquetWriterOptions)_WriterOptions; }
        set { _WriterOptions = value; }
    }

    public override BaseField CreateField()
    {
        return new ParquetLayoutField();
    }

    public override BaseLayout CreateLayout()
    {
        return new ParquetLayout();
    }

    /// <summary>
    /// The new instance gets its own options objects first, then Fill copies this layout's state
    /// into it.
    /// </summary>
    public override BaseLayout Clone()
    {
        ParquetLayout copy = new ParquetLayout();
        copy.Fill(this);
        return copy;
    }
}
