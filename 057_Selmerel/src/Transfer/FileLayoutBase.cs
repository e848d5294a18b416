/*
 * Narrows BaseLayout's reader and writer options to file types, hiding them with typed properties
 * over the same backing fields; a stored object of another type makes the getter's cast throw.
 */
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Transfer;

public abstract class FileLayoutBase : BaseLayout
{
    [XmlIgnore]
    public new FileReaderOptions ReaderOptions
    {
        get => (FileReaderOptions)_ReaderOptions;
        set => _ReaderOptions = value;
    }

    protected FileLayoutBase()
    {
    }

    protected FileLayoutBase(IMetaObject meta)
        : base(meta)
    {
    }

    [XmlIgnore]
    public new FileWriterOptionsBase WriterOptions
    {
        get => (FileWriterOptionsBase)_WriterOptions;
        set => _WriterOptions = value;
    }
}
