// Stand-in for QuaneniaSoftware.Text (parse-error tagging, XML and JSON languages), written from the calls this product makes; not the vendor's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using QuaneniaSoftware.Text.Implementation;
using QuaneniaSoftware.Text.Parsing;
using QuaneniaSoftware.Text.Tagging;
using QuaneniaSoftware.Text.Tagging.Implementation;

namespace QuaneniaSoftware.Text.Tagging.Implementation
{
    public class ParseErrorTagger : CollectionTagger<ISquiggleTag>
    {
        public ParseErrorTagger(ICodeDocument document) : base("ParseError", null, document, true)
        {
            document.ParseDataChanged += (s, e) => Refresh(e.NewValue as IParseErrorProvider);
        }
        void Refresh(IParseErrorProvider data)
        {
            using (CreateBatch())
            {
                Clear();
                var snapshot = data?.Snapshot ?? Document.CurrentSnapshot;
                foreach (var error in data?.Errors ?? Enumerable.Empty<IParseError>())
                {
                    var range = error.TextRange.IsZeroLength && !error.PositionRange.IsZeroLength ? snapshot.PositionRangeToTextRange(error.PositionRange) : error.TextRange;
                    Add(new TextSnapshotRange(snapshot, range), new SquiggleTag(error.Level == ParseErrorLevel.Error ? ClassificationTypes.SyntaxError : ClassificationTypes.Warning, error.Description));
                }
            }
        }
    }
}

namespace QuaneniaSoftware.Text.Languages.Xml
{
    public static class XmlSyntaxLanguageExtensions
    {
        public static void RegisterXmlSchemaResolver(this ISyntaxLanguage language, Implementation.XmlSchemaResolver resolver) => language.RegisterService(resolver);
    }
}

namespace QuaneniaSoftware.Text.Languages.Xml.Implementation
{
    public class XmlSchemaResolver
    {
        public XmlSchemaSet SchemaSet { get; } = new XmlSchemaSet();
        public XmlSchema AddSchemaFromStream(Stream stream) => stream == null ? null : SchemaSet.Add(XmlSchema.Read(stream, null));
        public void AddSchema(XmlSchema schema) => SchemaSet.Add(schema);
        public void LoadSchema(XmlSchema schema)
        {
            var loaded = new XmlSchema[SchemaSet.Count];
            SchemaSet.CopyTo(loaded, 0);
            foreach (var old in loaded)
                SchemaSet.Remove(old);
            AddSchema(schema);
        }
    }

    public class XmlParseData : IParseData, IParseErrorProvider
    {
        public ITextSnapshot Snapshot { get; set; }
        public IEnumerable<IParseError> Errors { get; set; } = new List<IParseError>();
    }

    public class XmlSyntaxLanguage : SyntaxLanguage
    {
        public XmlSyntaxLanguage() : base("XML") { RegisterService<IParser>(new XmlParser()); }
        class XmlParser : IParser
        {
            public string Key => "XML";
            public IParseData Parse(IParseRequest request)
            {
                var data = new XmlParseData { Snapshot = request.Snapshot };
                var text = request.Snapshot?.Text ?? string.Empty;
                if (text.Trim().Length == 0) return data;
                try { new XmlDocument().LoadXml(text); }
                catch (XmlException e) { data.Errors = new List<IParseError> { new ParseError(ParseErrorLevel.Error, e.Message, new TextPositionRange(Math.Max(0, e.LineNumber - 1), Math.Max(0, e.LinePosition - 1), Math.Max(0, e.LineNumber - 1), e.LinePosition)) }; }
                return data;
            }
        }
    }
}

namespace QuaneniaSoftware.Text.Languages.JavaScript.Implementation
{
    public class JsonParseData : IParseData, IParseErrorProvider
    {
        public ITextSnapshot Snapshot { get; set; }
        public IEnumerable<IParseError> Errors { get; set; } = new List<IParseError>();
    }

    public class JsonSyntaxLanguage : SyntaxLanguage
    {
        public JsonSyntaxLanguage() : base("JSON")
        {
            RegisterService<IParser>(new JsonParser());
            RegisterService(new CodeDocumentTaggerProvider<ParseErrorTagger>(typeof(ParseErrorTagger)));
        }
        class JsonParser : IParser
        {
            public string Key => "JSON";
            public IParseData Parse(IParseRequest request)
            {
                var data = new JsonParseData { Snapshot = request.Snapshot };
                var text = request.Snapshot?.Text ?? string.Empty;
                if (text.Trim().Length == 0) return data;
                try { using var _ = System.Text.Json.JsonDocument.Parse(text); }
                catch (System.Text.Json.JsonException e)
                {
                    int line = (int)(e.LineNumber ?? 0), col = (int)(e.BytePositionInLine ?? 0);
                    data.Errors = new List<IParseError> { new ParseError(ParseErrorLevel.Error, e.Message, new TextPositionRange(line, col, line, col + 1)) };
                }
                return data;
            }
        }
    }
}
