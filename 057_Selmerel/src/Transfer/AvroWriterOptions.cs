/*
 * Holds the Avro writer options. Headers are on by default. CompressionMethod defaults to the
 * Deflate codec name in lower case, "deflate", and the copy constructor copies it only from
 * another Avro options object.
 */
using System.Xml.Serialization;

namespace Selmerel.Transfer
{
    public class AvroWriterOptions : FileWriterOptions
    {
        public AvroWriterOptions()
        {
            FirstRowContainsHeaders = true;
        }

        public AvroWriterOptions(WriterOptions source) : base(source)
        {
            if (source is AvroWriterOptions opt)
            {
                CompressionMethod = opt.CompressionMethod;
            }
        }

        [XmlAttribute]
        public string CompressionMethod { get; set; } = Avro.File.Codec.Type.Deflate.ToString().ToLower();
    }
}
