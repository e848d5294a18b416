/*
 * Writes records as XML or JSON, as the layout's IsJson flag decides, through a single XmlWriter
 * and an XmlRecordWriterImp that turns records into elements. Open lets the base open the output
 * and creates the XmlWriter: over the raw stream for JSON, or over the base StreamWriter for XML.
 * It then starts the document and writes the surrounding element. Write sends each record under a
 * lock, and OnClose writes the closing element and closes the writers. The static helpers
 * serialize records in memory to a string or to JSON bytes, without a file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Xml;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Writes records to an XML or JSON file.
    /// </summary>
    internal class XmlRecordWriter : FileWriterBase
    {
        /// <summary>
        /// Optional path of the top mapped object; when null, TopMappedObject falls back to the
        /// layout's root name.
        /// </summary>
        private readonly ObjectPath _TopMappedObject;

        private XmlWriterSettings _Settings;

        private XmlWriter _XmlWriter;

        private XmlRecordWriterImp WriterImp;

        /// <summary>
        /// This constructor leaves the top mapped object unset, so the layout's root name is used.
        /// </summary>
        public XmlRecordWriter(XmlLayout layout, IFlowRuntimeContext context)
            : base(layout, layout.WriterOptions.FilePathResolved.UncPath, layout.WriterOptions, context)
        {
        }

        public XmlRecordWriter(XmlLayout layout, string filePath, XmlWriterOptions options, ObjectPath topMappedObject, IFlowRuntimeContext context = null)
            : base(layout, filePath, options, context)
        {
            _TopMappedObject = topMappedObject;
        }

        public XmlWriterOptions Options => _Options as XmlWriterOptions;

        public ObjectPath TopMappedObject
        {
            get
            {
                // The path, whether given or built as a fallback, is validated against the layout
                // meta on every read.
                var path = _TopMappedObject ?? new ObjectPath(Layout.Meta.Name);
                path.Validate(Layout.Meta);
                return path;
            }
        }

        private bool IsJson => ((XmlLayout)Layout).IsJson;

        public override void Open()
        {
            try
            {
                base.Open();

                // CloseOutput makes closing the XmlWriter also close the writer beneath it.
                // CheckCharacters set to false lets characters that are invalid in XML through
                // without an exception.
                _Settings = new XmlWriterSettings
                {
                    Encoding = System.Text.Encoding.GetEncoding(Options.Encoding),
                    Indent = Options.PrettyPrint,
                    CloseOutput = true,
                    ConformanceLevel = ConformanceLevel.Document,
                    OmitXmlDeclaration = Options.OmitXMLDeclaration,
                    CheckCharacters = false
                };

                // JSON is written straight to the Stream with the configured encoding and
                // indentation. XML goes through the StreamWriter, which is created only in the XML
                // case.
                _XmlWriter = IsJson
                    ? JsonReaderWriterFactory.CreateJsonWriter(Stream, System.Text.Encoding.GetEncoding(Options.Encoding), false, _Settings.Indent)
                    : XmlWriter.Create(StreamWriter, _Settings);

                // ConformanceLevel is set to Document above, so the start of the document is
                // always written here.
                if (_Settings.ConformanceLevel != ConformanceLevel.Fragment)
                {
                    _XmlWriter.WriteStartDocument();
                }

                WriterImp = new XmlRecordWriterImp(_XmlWriter, Layout as XmlLayout, TopMappedObject, false, IsJson);
                WriterImp.WriteSurroundingElement();
            }
            catch (Exception ex)
            {
                // Any failure while opening is rethrown as ReaderException, with the original as
                // the inner exception.
                throw new ReaderException(ex.Message, ex);
            }
        }

        protected override void CreateStreamWriter(Stream stream)
        {
            // For JSON no StreamWriter is created, because the JSON writer writes to the raw
            // stream itself.
            if (!IsJson)
            {
                base.CreateStreamWriter(stream);
            }
        }

        protected override void OnClose()
        {
            lock (_Locker)
            {
                try
                {
                    // Clearing _IsOpen before writing the end element means the closing element
                    // and the trace entry are written once, even if OnClose runs again.
                    if (WriterImp != null && _IsOpen)
                    {
                        _IsOpen = false;
                        WriterImp.WriteEndSurroundingElement();
                        Context?.AddFilePathTrace(Options.FilePath, Localizable.Strings.Destination, true);
                    }
                }
                catch (Exception ex)
                {
                    throw new ReaderException(ex.Message, ex);
                }
                finally
                {
                    // The JSON writer is flushed before it closes; it was created without owning
                    // the stream, so the stream is then closed explicitly.
                    if (IsJson && _XmlWriter?.WriteState != WriteState.Closed)
                    {
                        _XmlWriter?.Flush();
                    }

                    _XmlWriter?.Close();

                    if (IsJson)
                    {
                        Stream?.Close();
                    }

                    // For XML the StreamWriter is closed after the XmlWriter.
                    StreamWriter?.Close();
                }
            }
        }

        protected override void OnTerminate()
        {
            // Closes the XmlWriter without writing the closing element, then runs the base
            // termination.
            _XmlWriter?.Close();
            base.OnTerminate();
        }

        protected override void Write(RecordObject record)
        {
            lock (_Locker)
            {
                // The shared lock keeps record writes from overlapping with OnClose; the
                // completion event is raised after the lock is released.
                WriterImp.Write(record, false);
            }

            RaiseTaskCompleted(record, false);
        }

        public static string WriteXmlToString(RecordObject obj, XmlLayout layout, string rootElement = null, bool indent = false)
        {
            return WriteXmlToString(new RecordObject[] { obj }, layout, rootElement, indent);
        }

        public static string WriteXmlToString(IEnumerable<RecordObject> objs, XmlLayout layout, string rootElement = null, bool indent = false)
        {
            // CloseOutput set to false here, and ownsStream false for the JSON writer, keep the
            // memory stream open after the writer is disposed, so it can be read back.
            var settings = new XmlWriterSettings { CloseOutput = false };

            using (var stream = new MemoryStream())
            {
                using (XmlWriter writer = layout.IsJson
                    ? JsonReaderWriterFactory.CreateJsonWriter(stream, System.Text.Encoding.GetEncoding(layout.EncodingName), false)
                    : XmlWriter.Create(stream, settings))
                {
                    var writerImp = new XmlRecordWriterImp(writer, layout, null, true, layout.IsJson);
                    // A non-blank root element wraps all records; otherwise the records are
                    // written one after another.
                    var hasRoot = !string.IsNullOrWhiteSpace(rootElement);

                    if (hasRoot)
                    {
                        writerImp.WriteStartElement(writer, rootElement, null, false, false);
                    }

                    foreach (var record in objs)
                    {
                        // Each record's Meta is replaced with the layout's before writing, so the
                        // records passed in are changed.
                        record.Meta = layout.Meta;
                        writerImp.Write(record, false);
                    }

                    if (hasRoot)
                    {
                        writer.WriteEndElement();
                    }
                }

                stream.Flush();
                // Rewinds to the start so the reader sees the whole output.
                stream.Position = 0;

                using (var reader = CPStreamReader.Create(stream))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        public static byte[] WriteJsonToByteArray(RecordObject obj, XmlLayout layout, bool skiproot = false)
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = JsonReaderWriterFactory.CreateJsonWriter(stream))
                {
                    // skiproot sets DoNotWriteRoot on the helper, which leaves the root out of the
                    // JSON.
                    var writerImp = new XmlRecordWriterImp(writer, layout, null, false, true) { DoNotWriteRoot = skiproot };
                    writerImp.Write(obj, false);
                }

                // The inner using has already disposed the writer, so its output is in the stream;
                // ToArray still works on a closed MemoryStream.
                return stream.ToArray();
            }
        }
    }
}
