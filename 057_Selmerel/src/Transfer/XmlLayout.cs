/*
 * Describes an XML or JSON tree layout: XmlLayout holds the schema text, the compiled schemas and
 * the XmlMetaObject tree built from them, and XmlLayoutField adds a per-field path. The tree comes
 * from one of three routes. BuildMetaObject uses the schema file, location hint or inline schema
 * chosen in ReaderOptions; BuildFromXmlSample infers a schema from sample XML or JSON;
 * BuildFromSchemaText recompiles the stored XmlSchemaText. TopMeta and XmlSchema are built lazily
 * from XmlSchemaText on first read, and changing IsJson or AddInnerXml drops the cached tree so
 * the next read rebuilds it. The sample and file routes copy the builder's schema text, schema,
 * top-level metas and compiled schemas back into the layout.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.UiSupport;
using Common = Selmerel.Core.Common;

namespace Selmerel.Transfer
{
    [Serializable]
    public class XmlLayoutField : BaseField
    {
        public XmlLayoutField()
        {
        }

        /// <summary>
        /// Copies the base field and, when the source is an XmlLayoutField, its FieldPath as read
        /// through the getter. A source with no explicit path therefore stores its Name: a field
        /// named Id with no path yields a copy whose _FieldPath is Id.
        /// </summary>
        public XmlLayoutField(BaseField field) : base(field)
        {
            if (field is XmlLayoutField xmlField)
            {
                FieldPath = xmlField.FieldPath;
            }
        }

        private string _FieldPath;

        /// <summary>
        /// Falls back to Name while no path is stored; assigning null or empty restores that
        /// fallback.
        /// </summary>
        public string FieldPath
        {
            get => string.IsNullOrEmpty(_FieldPath) ? Name : _FieldPath;
            set => _FieldPath = value;
        }
    }

    [Serializable]
    public class XmlLayout : FileLayoutBase, ITreeLayout
    {
        bool _IsJson;
        /// <summary>
        /// Processed source paths from the last ProcessSourcePaths call.
        /// </summary>
        List<ObjectPath> _SourcePaths;
        /// <summary>
        /// Top-level meta objects of the last schema build; set by Build and SetSchemaProperties
        /// and null until one of them runs.
        /// </summary>
        internal XmlMetaObject[] _TopLevelMetas;
        /// <summary>
        /// Cached meta tree; null makes the TopMeta getter rebuild it from XmlSchemaText.
        /// </summary>
        private XmlMetaObject _TopMeta;
        private XmlSchema _XmlSchema;
        private XmlQualifiedName _XmlSchemaRootElementName;
        private bool _AddInnerXml;

        public readonly XmlPolymorphicTypeList PolymorphicTypes = new XmlPolymorphicTypeList();
        public List<XmlQualifiedName> Namespaces { get; } = new List<XmlQualifiedName>();

        /// <summary>
        /// Encoding used to turn JSON sample text into bytes; the UTF-8 web name unless changed.
        /// </summary>
        private string _encoding = Encoding.UTF8.WebName;

        /// <summary>
        /// Starts with XML reader and writer options; grid mapping and quick stats are switched off
        /// for this layout.
        /// </summary>
        public XmlLayout()
        {
            ReaderOptions = new XmlReaderOptions();
            WriterOptions = new XmlWriterOptions();
            SupportsGridMapping = false;
            SupportsQuickStats = false;
        }

        /// <summary>
        /// The cached tree and schema object are not copied, so the copy rebuilds them from
        /// XmlSchemaText on first access.
        /// </summary>
        public XmlLayout(XmlLayout other)
        {
            InitCopy(other);
        }

        public bool IsJson
        {
            get => _IsJson;
            // A changed value drops the cached tree because the meta builder is configured with
            // IsJson; setting the same value keeps it.
            set
            {
                if (value != _IsJson)
                {
                    ResetMeta();
                }

                _IsJson = value;
            }
        }

        public string EncodingName 
        { 
            get => _encoding;
            set
            {
                _encoding = value;
            }
        }

        /// <summary>
        /// Serialized under the element name DefaultReaderOptions; the getter casts the base-class
        /// options, so they must be XmlReaderOptions.
        /// </summary>
        [XmlElement("DefaultReaderOptions")]
        public new XmlReaderOptions ReaderOptions
        {
            get => (XmlReaderOptions)_ReaderOptions;
            set => _ReaderOptions = value;
        }

        public override RecordType RecordType => RecordType.Xml;

        /// <summary>
        /// Unlike ReaderOptions, the getter uses 'as' and returns null when the stored writer
        /// options are not XmlWriterOptions.
        /// </summary>
        public new XmlWriterOptions WriterOptions
        {
            get => _WriterOptions as XmlWriterOptions;
            set => _WriterOptions = value;
        }

        public string XmlSchemaText { get; set; }

        public XmlQualifiedName XmlSchemaRootElementName
        {
            get => _XmlSchemaRootElementName;
            set => _XmlSchemaRootElementName = value;
        }

        public SchemaUriTextPairList CompiledSchemas { get; set; }

        [XmlIgnore]
        internal XmlMetaObject TopMeta
        {
            // Builds lazily from XmlSchemaText when nothing is cached; a TransferException from
            // that build is swallowed and reported as null, so callers must handle a null tree.
            get
            {
                try
                {
                    if (_TopMeta == null) BuildFromSchemaText();
                    return _TopMeta;
                }
                catch (TransferException)
                {
                    return null;
                }
            }

            // Keeps XmlSchemaRootElementName in step with the tree's root element and clears it
            // when the tree is set to null.
            set
            {
                _TopMeta = value;
                XmlSchemaRootElementName = value?.XmlElement;
            }
        }

        [XmlIgnore]
        public IMetaObject TopRuleMeta
        {
            get => TopMeta;
            // A meta that is not an XmlMetaObject becomes null here, clearing both the tree and
            // the root element name.
            set => TopMeta = value as XmlMetaObject;
        }

        [XmlIgnore]
        public XmlSchema XmlSchema
        {
            // Unlike TopMeta, a build failure here propagates as TransferException.
            get
            {
                if (_XmlSchema == null) BuildFromSchemaText();
                return _XmlSchema;
            }

            set => _XmlSchema = value;
        }

        internal override bool NeedsSourcePath => true;

        public override string ShortDescriptionSource
        {
            get
            {
                // Shows the reader's file name only when the resolved path is non-empty and valid;
                // otherwise it falls back to the record type's description.
                if (ReaderOptions != null
                    && !string.IsNullOrEmpty(ReaderOptions.FilePathResolved.UncPath)
                    && Common.IsFilePathValid(ReaderOptions.FilePathResolved.UncPath))
                {
                    return FilePath.GetFileName(ReaderOptions.FilePathResolved.UncPath);
                }

                return EnumProcessor.GetDescription(RecordType);
            }
        }

        public override string ShortDescriptionDestination
        {
            get
            {
                if (WriterOptions != null
                    && !string.IsNullOrEmpty(WriterOptions.FilePathResolved.UncPath)
                    && Common.IsFilePathValid(WriterOptions.FilePathResolved.UncPath))
                {
                    return FilePath.GetFileName(WriterOptions.FilePathResolved.UncPath);
                }

                return EnumProcessor.GetDescription(RecordType);
            }
        }

        public override bool IsTreeLayout => true;

        public override IMetaObject Meta => TopMeta;

        public bool AddInnerXml
        {
            get => _AddInnerXml;
            set
            {
                // As with IsJson, only a real change drops the cached tree.
                if (value != _AddInnerXml)
                {
                    ResetMeta();
                }

                _AddInnerXml = value;
            }
        }

        /// <summary>
        /// Clears only the cached tree; the schema object, top-level metas and schema text stay, so
        /// the next TopMeta read rebuilds from the same XmlSchemaText.
        /// </summary>
        public void ResetMeta()
        {
            _TopMeta = null;
        }

        public override BaseLayout CreateLayout() => new XmlLayout();
        public override BaseField CreateField() => new XmlLayoutField();

        public override BaseLayout Clone()
        {
            return new XmlLayout(this);
        }

        /// <summary>
        /// Copies options, fields, schema text, the JSON flag, root element name, the
        /// CompiledSchemas reference (shared, not duplicated) and encoding. Writer options start as
        /// NullWriterOptions, and AddInnerXml, namespaces and polymorphic types keep their
        /// defaults.
        /// </summary>
        private void InitCopy(XmlLayout other)
        {
            _ReaderOptions = new XmlReaderOptions(other.ReaderOptions);
            _WriterOptions = new NullWriterOptions();
            Fields = other.Fields.Clone();
            XmlSchemaText = other.XmlSchemaText;
            _IsJson = other._IsJson;
            _XmlSchemaRootElementName = other._XmlSchemaRootElementName;
            CompiledSchemas = other.CompiledSchemas;
            _encoding = other._encoding;
        }

        /// <summary>
        /// Expects _TopLevelMetas to have been set by an earlier build.
        /// </summary>
        public IMetaObject[] RetrieveAllObjects()
        {
            return _TopLevelMetas.Cast<IMetaObject>().ToArray();
        }

        /// <summary>
        /// Matches on both local name and namespace; returns null before any build has filled
        /// _TopLevelMetas or when no top-level meta matches.
        /// </summary>
        public IMetaObject GetMeta(XmlQualifiedName name)
        {
            if (_TopLevelMetas == null || name == null) return null;
            return _TopLevelMetas.FirstOrDefault(meta =>
                meta.XmlElement.Name == name.Name && meta.XmlElement.Namespace == name.Namespace);
        }

        internal ObjectPath SourcePath { get; set; }

        public override string Description
        {
            get
            {
                // Empty when the tree cannot be built or has no root element; otherwise the root's
                // local name.
                if (TopMeta == null || !(TopMeta.XmlElement != null)) return string.Empty;
                return TopMeta.XmlElement.Name;
            }
        }

        /// <summary>
        /// Dispatches on ReaderOptions.SchemaSource; any other source value leaves the layout
        /// unchanged. For a schema file the root element name is cleared first, so
        /// BuildMetaObjectFromFile takes the overload that is given the reader's data file path
        /// instead of a stored root name.
        /// </summary>
        public virtual void BuildMetaObject(IFileContext context = null)
        {
            if (ReaderOptions.SchemaSource == SchemaSource.FromFile)
            {
                XmlSchemaRootElementName = null;
                BuildMetaObjectFromFile(ReaderOptions.SchemaFilePathResolved.UncPath, context);
            }
            else if (ReaderOptions.SchemaSource == SchemaSource.FromSchemaLocationHint)
            {
                BuildMetaFromLocationHint();
            }
            else if (ReaderOptions.SchemaSource == SchemaSource.Inline)
            {
                BuildMetaObjectFromInlineSchema();
            }
        }

        /// <summary>
        /// JSON text is encoded with EncodingName and read through JsonReaderWriterFactory, which
        /// presents it as XML elements; XML text is read directly. An unknown EncodingName makes
        /// Encoding.GetEncoding throw.
        /// </summary>
        public void BuildFromXmlSample(string xmlText)
        {
            if (IsJson)
            {
                var encoding = Encoding.GetEncoding(EncodingName);
                var dataBytes = xmlText.ToByteArray(encoding);
                using (var reader = JsonReaderWriterFactory.CreateJsonReader(dataBytes, 0,
                           dataBytes.Length, encoding, new XmlDictionaryReaderQuotas(), null))
                {
                    BuildFromXmlSample(reader, true);
                }
            }
            else
            {
                using (var reader = XmlReader.Create(new StringReader(xmlText)))
                {
                    BuildFromXmlSample(reader, false);
                }
            }
        }

        /// <summary>
        /// Infers a schema starting at the first element and builds the tree rooted at that
        /// element's qualified name. The isJson argument steers schema inference only; the meta
        /// builder uses the IsJson property.
        /// </summary>
        public void BuildFromXmlSample(XmlReader reader, bool isJson)
        {
            reader.MoveToContent();

            XmlQualifiedName rootName;

            // MoveToContent skips declarations, comments and whitespace. Anything other than an
            // element here, such as the end of an empty document, cannot give a root.
            if (reader.NodeType == XmlNodeType.Element)
            {
                rootName = new XmlQualifiedName(reader.Name, reader.NamespaceURI);
            }
            else
            {
                var message = string.Format(Localizable.Messages.CannotBuildSchemaWithTheGivenXML.Text);
                throw new TransferException(message);
            }

            var xmlElementBuilder = new XmlSchemaBuilder();
            var schema = xmlElementBuilder.BuildFromXml(reader, isJson);
            var builder = new XmlMetaObjectBuilder(PolymorphicTypes) { IsJson = IsJson, AddInnerXmlNode = AddInnerXml };
            // Assigns the field directly, so XmlSchemaRootElementName is not updated from this
            // tree.
            _TopMeta = builder.Build(schema, rootName);
            SetSchemaProperties(builder);
        }

        /// <summary>
        /// Recompiles XmlSchemaText with a resolver over CompiledSchemas, then rebuilds the tree;
        /// empty text returns without touching the cache. Any failure, including errors raised by
        /// ValidationHandler, is rewrapped as a TransferException carrying the inner message.
        /// </summary>
        public void BuildFromSchemaText()
        {
            if (string.IsNullOrEmpty(XmlSchemaText)) return;

            try
            {
                var reader = new StringReader(XmlSchemaText);
                var schema = XmlSchema.Read(reader, ValidationHandler);
                var set = new XmlSchemaSet
                {
                    XmlResolver = new XmlTextResolver(CompiledSchemas)
                };

                set.Add(schema);
                set.Compile();
                Build(schema);
            }
            catch (Exception ex)
            {
                throw new TransferException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Builds the tree for the stored root element name; the TopMeta setter then overwrites
        /// that name with the root the builder actually returned.
        /// </summary>
        private void Build(XmlSchema schema)
        {
            XmlSchema = schema;
            var metaObjectBuilder = new XmlMetaObjectBuilder(PolymorphicTypes)
            {
                IsJson = IsJson,
                AddInnerXmlNode = AddInnerXml
            };

            TopMeta = metaObjectBuilder.Build(schema, XmlSchemaRootElementName);
            _TopLevelMetas = metaObjectBuilder.TopLevelMetas;

            // Copies the schema's prefix declarations except any whose prefix is xs in any letter
            // case: prefixes xs, XS and tns leave only tns.
            var originalNamespaces = schema.Namespaces.ToArray();
            Namespaces.Clear();

            foreach (var ns in originalNamespaces)
            {
                if (!string.Equals(ns.Name, "xs",
                        JaldaLinContext.Comparers.CaseInsensitiveStringComparison))
                {
                    Namespaces.Add(ns);
                }
            }

            if (TopMeta != null)
            {
                // The default source path covers the whole tree from its root and is validated
                // against it.
                SourcePath = new ObjectPath(TopMeta.Name);
                SourcePath.Validate(TopMeta);

                // A $InnerXml element at the root is removed, and the member dictionary is rebuilt
                // with force, since it may still hold the removed element.
                var innerXmlIndex = TopMeta.Elements.IndexOf("$InnerXml");
                if (innerXmlIndex >= 0)
                {
                    TopMeta.Elements.RemoveAt(innerXmlIndex);
                    TopMeta.BuildXmlMembers(true);
                }
            }
        }

        /// <summary>
        /// Narrows SourcePath to the common ancestor of the processed paths, each first stripped of
        /// its aggregate child; when no paths remain, SourcePath covers the whole tree.
        /// </summary>
        public override void ProcessSourcePaths(IEnumerable<ObjectPath> paths)
        {
            if (paths == null)
            {
                SourcePath = new ObjectPath(TopMeta);
            }

            _SourcePaths = ProcessPaths(paths).ToList();
            if (_SourcePaths.Count == 0)
            {
                SourcePath = new ObjectPath(TopMeta);
                return;
            }

            var temp = new List<ObjectPath>(_SourcePaths.Count);
            temp.AddRange(_SourcePaths.Select(sourcePath => sourcePath.GetWithoutAggregateChild()));

            SourcePath = ObjectPath.FindCommonAncestor(temp.ToArray());
        }

        /// <summary>
        /// Only errors abort schema reading; warnings are ignored.
        /// </summary>
        void ValidationHandler(object sender, ValidationEventArgs args)
        {
            if (args.Severity == XmlSeverityType.Error)
                throw new TransferException(string.Format(Localizable.Messages.ErrorReadingSchema_P0.Text, args.Message),
                    args.Exception);
        }

        /// <summary>
        /// Builds from ReaderOptions.SchemaFilePathResolved. Unlike the file route, schema text,
        /// schema object and top-level metas are not updated here.
        /// </summary>
        private void BuildMetaFromLocationHint()
        {
            var builder = new XmlMetaObjectBuilder(PolymorphicTypes) { IsJson = IsJson, AddInnerXmlNode = AddInnerXml };
            TopMeta = builder.BuildFromSchemaLocation(ReaderOptions.SchemaFilePathResolved.UncPath);
        }

        /// <summary>
        /// Like the location-hint route, this replaces only the tree and root element name.
        /// </summary>
        private void BuildMetaObjectFromInlineSchema()
        {
            var builder = new XmlMetaObjectBuilder(PolymorphicTypes) { IsJson = IsJson, AddInnerXmlNode = AddInnerXml };
            TopMeta = builder.BuildFromInlineSchema(ReaderOptions.SchemaFilePathResolved.UncPath);
        }

        /// <summary>
        /// A cloud path is replaced by a local copy first. With a root element name set, the schema
        /// is built for that root; otherwise the builder is given the reader's data file path. An
        /// empty path throws TransferException.
        /// </summary>
        public void BuildMetaObjectFromFile(string filePath, IFileContext context = null)
        {
            var builder = new XmlMetaObjectBuilder(PolymorphicTypes) { IsJson = IsJson, AddInnerXmlNode = AddInnerXml };
            if (!string.IsNullOrEmpty(filePath))
            {
                var path = CloudPath.IsCloudPath(filePath) ? CloudPath.GetLocalCopy(filePath, null, context) : filePath;

                TopMeta = XmlSchemaRootElementName != null
                    ? builder.Build(path, XmlSchemaRootElementName, false)
                    : builder.Build(path, ReaderOptions.FilePathResolved.UncPath, context);
                
                SetSchemaProperties(builder);
            }
            else
            {
                throw new TransferException(string.Format(Localizable.Messages.SchemaFilePathNotProvided.Text));
            }
        }

        private void SetSchemaProperties(XmlMetaObjectBuilder builder)
        {
            XmlSchemaText = builder.XmlSchemaText;
            XmlSchema = builder.XmlSchema;
            _TopLevelMetas = builder.TopLevelMetas;
            CompiledSchemas = builder.CompiledSchemas;
        }

        /// <summary>
        /// Schema checks run before the base verification.
        /// </summary>
        public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            VerifySchemaAndPaths(context);
            base.Verify(context, contextIndex, contextType);
        }

        public void VerifySchemaAndPaths(VerificationContext context)
        {
            VerifyXmlSchema(context);
        }

        /// <summary>
        /// A missing schema text is recorded as a source-record error rather than thrown, and a
        /// TransferException is likewise turned into an error carrying its details.
        /// </summary>
        private void VerifyXmlSchema(VerificationContext context)
        {
            try
            {
                if (string.IsNullOrEmpty(XmlSchemaText))
                {
                    var message = new VerificationMessage(Localizable.Messages.SchemaNotProvided.Text, string.Empty, -1,
                        ContextType.SourceRecord);
                    context.Errors.Add(message);
                }
            }
            catch (TransferException ex)
            {
                var message = new VerificationMessage(ex.Message, string.Empty, -1, ContextType.SourceRecord)
                {
                    ErrorInfo = new ErrorInfo(ex)
                };
                context.Errors.Add(message);
            }
        }
    }
}
