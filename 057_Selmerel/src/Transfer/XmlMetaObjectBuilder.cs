/*
 * Turns an XML Schema into a tree of XmlMetaObject and XmlMetaElement descriptions that a layout
 * can be built from. Each public Build overload gets a schema (from a file, a stream, a string, an
 * inline xs:schema or an xsi:schemaLocation), compiles it and then walks every top-level element.
 * Complex types become meta objects, while simple elements and attributes become meta elements,
 * with repeated content placed under Children and single content under Referenced. The walk goes
 * from ProcessComplexType through content models, groups and particles. Types already seen are
 * shared through _Types, and subtypes listed in the polymorphic list are added next to their base.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
    public class XmlMetaObjectBuilder
    {
        /// <summary>
        /// Maps each compiled complex type to the first meta object built for it, so later uses of
        /// the same type point at that meta through SetExternalType instead of being walked again.
        /// Entries build up across Build calls on the same instance.
        /// </summary>
        private readonly Dictionary<XmlSchemaComplexType, XmlMetaObject> _Types = new Dictionary<XmlSchemaComplexType, XmlMetaObject>();
        /// <summary>
        /// Set in GetObjects before any meta object is created; every name built from a qualified
        /// name depends on it, so building must always go through GetObjects first.
        /// </summary>
        private XmlNamespaceHelper _NamespaceHelper;
        /// <summary>
        /// Set only by the reader-based Build path; the public Build(XmlSchema, ...) overload keeps
        /// whatever value an earlier call left.
        /// </summary>
        private bool BaseTypeSeparate;
        /// <summary>
        /// When true and not in JSON mode, every meta object gets an extra "$InnerXml" text
        /// element.
        /// </summary>
        public bool AddInnerXmlNode = true;

        public XmlMetaObjectBuilder(XmlPolymorphicTypeList polymorphics)
        {
            Polymorphics = polymorphics;
        }

        public IEnumerable<XmlMetaObject> MetaObjects => _Types.Values;

        public XmlSchema XmlSchema { get; set; }

        /// <summary>
        /// Holds one meta object for each top-level schema element with a complex type, in the
        /// order of schema.Elements, from the last Build call.
        /// </summary>
        public XmlMetaObject[] TopLevelMetas { get; private set; }

        /// <summary>
        /// Serializes the current XmlSchema, so it needs a Build call (or an assignment) first.
        /// </summary>
        public string XmlSchemaText
        {
            get
            {
                var st = new StringWriter();
                XmlSchema.Write(st);
                return st.ToString();
            }
        }

        /// <summary>
        /// Tells, by the local name of a complex type, which named subtypes should be offered next
        /// to it. AddSubtypes removes names it cannot find in the schema.
        /// </summary>
        private XmlPolymorphicTypeList Polymorphics { get; }

        /// <summary>
        /// Switches CreateReader to a JSON reader and turns off both the "$InnerXml" element and
        /// subtype expansion.
        /// </summary>
        public bool IsJson;

        /// <summary>
        /// Used only by the JSON reader to decode the input.
        /// </summary>
        public string EncodingName = Encoding.UTF8.WebName;

        /// <summary>
        /// Replaced on every CompileSchema call with the schemas the resolver collected while
        /// resolving includes and imports.
        /// </summary>
        public SchemaUriTextPairList CompiledSchemas { get; private set; }

        /// <summary>
        /// Any failure, whether opening the file, reading it or compiling the schema, comes back as
        /// an XmlObjectBuilderException carrying the localized "error reading schema" text. When
        /// the inner call has already thrown such an exception, it gets wrapped a second time.
        /// </summary>
        public XmlMetaObject Build(string schemaFilePath, XmlQualifiedName rootNode, bool baseTypesSeparate = false)
        {
            try
            {
                using var stream = CPFileStream.CreateRead(schemaFilePath, null, null);
                return Build(stream, rootNode, baseTypesSeparate);
            }
            catch (Exception err)
            {
                throw new XmlObjectBuilderException(string.Format(Localizable.Messages.ErrorReadingSchema_P01.Text, err.Message), err);
            }
        }

        /// <summary>
        /// The string is read as schema markup, not as a sample instance document, because it goes
        /// through XmlSchema.Read.
        /// </summary>
        public XmlMetaObject BuildWithString(string sample, XmlQualifiedName rootNode, bool baseTypesSeparate = false)
        {
            using var strStream = new StringReader(sample);
            using var str = new XmlTextReader(strStream) { XmlResolver = null };
            return Build(str, rootNode, baseTypesSeparate);
        }

        public XmlMetaObject Build(Stream stream, XmlQualifiedName rootNode, bool baseTypesSeparate = false)
        {
            using var str = GetReader(stream);
            return Build(str, rootNode, baseTypesSeparate);
        }

        /// <summary>
        /// Reads and compiles the schema under one error wrapper, so read and validation errors get
        /// the same localized message. Build(schema, rootNode) then compiles it again before
        /// walking it.
        /// </summary>
        private XmlMetaObject Build(XmlReader reader, XmlQualifiedName rootNode, bool baseTypesSeparate = false)
        {
            BaseTypeSeparate = baseTypesSeparate;
            XmlSchema schema;
            try
            {
                // ValidationCallbackOne throws on any event, so the first read error or warning
                // stops the build.
                XmlSchema = XmlSchema.Read(reader, ValidationCallbackOne);
                CompileSchema(XmlSchema);
                schema = XmlSchema;
            }
            catch (Exception err)
            {
                throw new XmlObjectBuilderException(string.Format(Localizable.Messages.ErrorReadingSchema_P01.Text, err.Message), err);
            }
            
            return Build(schema, rootNode);
        }

        /// <summary>
        /// A FileStream reader gets the file name as its base URI, so the schema read from it keeps
        /// a source location that relative includes can be resolved against. XmlResolver is null,
        /// so the reader itself fetches nothing external.
        /// </summary>
        private XmlReader GetReader(Stream stream)
        {
            if (stream is FileStream fs)
            {
                return new XmlTextReader(fs.Name, fs) { XmlResolver = null };
            }
            return new XmlTextReader(stream) { XmlResolver = null };
        }

        /// <summary>
        /// Takes the root element from an instance document. An empty xmlFilePath gives a null
        /// root, and Build then returns the first top-level meta.
        /// </summary>
        public XmlMetaObject Build(string schemaFilePath, string xmlFilePath, IFileContext context = null)
        {
            return Build(schemaFilePath, GetRootNodeFromXmlFile(xmlFilePath, context));
        }

        /// <summary>
        /// Returns null for a null or empty path; otherwise returns the name and namespace of the
        /// document's first element. Any failure is rethrown as XmlObjectBuilderException with the
        /// same message.
        /// </summary>
        private XmlQualifiedName GetRootNodeFromXmlFile(string xmlFilePath, IFileContext context = null)
        {
            if (string.IsNullOrEmpty(xmlFilePath))
            {
                return null;
            }

            try
            {
                using var stream = CPFileStream.CreateRead(xmlFilePath, context, null);
                // Character checking is off and DTDs are ignored, so reading reaches the root
                // element of documents that would otherwise fail to parse.
                var readerSettings = new XmlReaderSettings
                {
                    CheckCharacters = false,
                    IgnoreWhitespace = true,
                    DtdProcessing = DtdProcessing.Ignore
                };

                // UriBuilder turns a plain path into an absolute file URI, which the reader uses
                // as its base URI.
                var uriBuilder = new UriBuilder(xmlFilePath);
                using var reader = CreateReader(stream, readerSettings, uriBuilder.Uri);

                // MoveToContent skips the XML declaration, comments and whitespace, leaving the
                // reader on the root element.
                reader.MoveToContent();
                return new XmlQualifiedName(reader.LocalName, reader.NamespaceURI);
            }
            catch (Exception err)
            {
                throw new XmlObjectBuilderException(err.Message, err);
            }
        }

        /// <summary>
        /// In JSON mode the stream is read through the JSON-to-XML reader, which exposes the JSON
        /// as elements. The settings and uri are then not used.
        /// </summary>
        protected XmlReader CreateReader(Stream stream, XmlReaderSettings settings, Uri uri = null)
        {
            return !IsJson
                ? XmlReader.Create(stream, settings, uri.AbsoluteUri)
                : JsonReaderWriterFactory.CreateJsonReader(stream, Encoding.GetEncoding(EncodingName), new XmlDictionaryReaderQuotas(), null);
        }

        /// <summary>
        /// Compiles the schema, builds a meta for every complex top-level element, and picks one.
        /// With no root given, or with exactly one top-level meta, the first is returned. Otherwise
        /// the meta whose element name equals rootNode is returned, wrapped when its type has
        /// subtypes. The result is null when nothing matches.
        /// </summary>
        public XmlMetaObject Build(XmlSchema schema, XmlQualifiedName rootNode)
        {
            XmlSchema = schema;
            CompileSchema(schema);
            TopLevelMetas = GetObjects(schema);

            // A null root together with no complex top-level elements leaves nothing to choose
            // from, so the schema is rejected.
            if (rootNode == null && TopLevelMetas.Length == 0)
            {
                throw new XmlObjectBuilderException(Localizable.Messages.TheSchemaProvidedDoesNotContainEnoughInformationToBuildTheLayout_PleaseChooseAnotherSchema.Text);
            }

            foreach (var metaObject in TopLevelMetas)
            {
                // BuildXmlMembers runs on each meta before it is tested, so the metas checked
                // before a match are finished as well.
                metaObject.BuildXmlMembers(false);

                if (rootNode == null || TopLevelMetas.Length == 1)
                {
                    return metaObject;
                }
                // Compared as XmlQualifiedName, so the local name and the namespace must both
                // match.
                if (metaObject.XmlElement == rootNode)
                {
                    return BuildSubTypeContainer(metaObject);
                }
            }

            return null;
        }

        /// <summary>
        /// Returns meta unchanged unless its type is complex and has subtypes in the polymorphic
        /// list. Otherwise it builds a wrapper named "Root" that references the base meta and,
        /// through AddSubtypes with isCollection false, one referenced meta per subtype.
        /// </summary>
        private XmlMetaObject BuildSubTypeContainer(XmlMetaObject meta)
        {
            if (!(meta.SchemaType is XmlSchemaComplexType baseType) || !UsesSubtypes(baseType)) return meta;

            var subTypeRoot = new XmlMetaObject { Name = "Root", IsPolymorphicWrapper = true };
            subTypeRoot.Referenced.Add(meta);
            AddSubtypes(subTypeRoot, meta, baseType, false);

            return subTypeRoot;
        }

        /// <summary>
        /// Reads the first xs:schema embedded in the XML file, takes the root element from the same
        /// file, and builds from that schema.
        /// </summary>
        public XmlMetaObject BuildFromInlineSchema(string xmlFilePath)
        {
            var schema = RetrieveInlineSchema(xmlFilePath);
            var rootNode = GetRootNodeFromXmlFile(xmlFilePath);
            return Build(schema, rootNode);
        }

        /// <summary>
        /// Looks up the root element first, because GetSchemaForRoot needs it to choose among the
        /// schemas listed in xsi:schemaLocation.
        /// </summary>
        public XmlMetaObject BuildFromSchemaLocation(string xmlFilePath)
        {
            var rootNode = GetRootNodeFromXmlFile(xmlFilePath);
            var schema = GetSchemaForRoot(xmlFilePath, rootNode);
            return Build(schema, rootNode);
        }

        /// <summary>
        /// Only a value containing a space is treated as namespace/location pairs. A single
        /// location without a namespace, or a list in which no schema declares the root, ends in
        /// the "does not belong to any schema" exception.
        /// </summary>
        private XmlSchema GetSchemaForRoot(string xmlFilePath, XmlQualifiedName rootNode)
        {
            //retrieve target schemalocation
            var schemaLocationAttributeValue = RetrieveTargetSchemaLocationAttribute(xmlFilePath);
            if (string.IsNullOrEmpty(schemaLocationAttributeValue))
            {
                throw new XmlObjectBuilderException(string.Format(Localizable.Messages.RootNodeFileP0DoesNotContainSchemaLocationAttributeValue.Text, xmlFilePath));
            }

            if (schemaLocationAttributeValue.Contains(" "))
            {
                var locations = ParseLocationPairs(schemaLocationAttributeValue);
                // Relative locations are resolved against the instance file's own URI.
                var baseUri = new UriBuilder(xmlFilePath).Uri.AbsoluteUri;

                foreach (var location in locations)
                {
                    // Each candidate is loaded in turn; the first schema that declares the root
                    // element is returned.
                    var schema = GetSchemaFromUri(baseUri, location.Value);
                    if (GetStartElement(schema, rootNode) != null)
                    {
                        return schema;
                    }
                }
            }

            throw new XmlObjectBuilderException(string.Format(Localizable.Messages.RootElementP0DoesNotBelongToAnySchameElementInTheScope.Text, rootNode));
        }

        private XmlSchema GetSchemaFromUri(string baseUriStr, string resource)
        {
            try
            {
                var handler = new XmlUrlResolver();
                var baseUri = new Uri(baseUriStr);

                var absoluteUri = handler.ResolveUri(baseUri, resource);
                var res =  handler.GetEntity(absoluteUri, null, typeof(Stream));

                var stream = (Stream)res;
                var reader = XmlReader.Create(stream);
                return XmlSchema.Read(reader, ValidationHandler);

            }
            catch(XmlException err)
            {
                throw new XmlObjectBuilderException(err.Message, err);
            }
        }

        /// <summary>
        /// Splits on any whitespace and pairs neighbouring tokens as namespace and location. For
        /// "urn:a a.xsd urn:b b.xsd" this gives {urn:a → a.xsd, urn:b → b.xsd}. An odd last token
        /// is dropped, and a repeated namespace keeps its last location.
        /// </summary>
        private Dictionary<string, string> ParseLocationPairs(string attributeValue)
        {
            var res = new Dictionary<string, string>();
            var parts = attributeValue.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);

            // The i + 1 < Length test stops before a token that has no partner.
            for (var i = 0; i + 1 < parts.Length; i += 2)
            {
                res[parts[i]] = parts[i + 1];
            }

            return res;
        }

        /// <summary>
        /// Reads only the attributes of the root element and returns the value of
        /// xsi:schemaLocation, matched by local name and the schema-instance namespace. It returns
        /// an empty string when that attribute is missing.
        /// </summary>
        private string RetrieveTargetSchemaLocationAttribute(string xmlFilePath)
        {
            var settings = new XmlReaderSettings();
            settings.ValidationFlags |= XmlSchemaValidationFlags.ProcessInlineSchema;
            var reader = XmlReader.Create(xmlFilePath, settings);
            reader.MoveToContent();
            var hasAttribute = reader.MoveToFirstAttribute(); 

            while (hasAttribute)
            {
                var localName = reader.LocalName;
                var val = reader.Value;
                var nsUri = reader.NamespaceURI;

                if (localName == "schemaLocation" && nsUri == "http://www.w3.org/2001/XMLSchema-instance")
                {
                    return val;
                }

                hasAttribute = reader.MoveToNextAttribute();
            }

            return string.Empty;
        }

        /// <summary>
        /// Scans the whole document for the first element named schema in the XML Schema namespace
        /// and parses its complete markup as a schema. Read errors are wrapped in
        /// XmlObjectBuilderException, and a document with no such element gets the "inline schema
        /// not found" exception.
        /// </summary>
        private XmlSchema RetrieveInlineSchema(string xmlFilePath)
        {
            try
            {
                var settings = new XmlReaderSettings();
                settings.ValidationFlags |= XmlSchemaValidationFlags.ProcessInlineSchema;
                var reader = XmlReader.Create(xmlFilePath, settings);

                while (reader.Read())
                {
                    if (reader.LocalName == "schema" && reader.NamespaceURI == "http://www.w3.org/2001/XMLSchema")
                    {
                        // ReadOuterXml returns the element with all its content, so the schema is
                        // parsed on its own, apart from the surrounding document.
                        var outerXml = reader.ReadOuterXml();
                        var stringReader = new StringReader(outerXml);
                        return XmlSchema.Read(stringReader, ValidationHandler);
                    }
                }
            }
            catch(Exception err)
            {
                throw new XmlObjectBuilderException(err.Message, err);
            }

            throw new XmlObjectBuilderException(Localizable.Messages.InlineSchemaNotFoundInTheXMLFile.Text);
        }

        /// <summary>
        /// Discards events raised while reading inline or located schemas. Problems in those
        /// schemas are reported later, when Build compiles them through ValidationCallbackOne.
        /// </summary>
        private void ValidationHandler(object sender, ValidationEventArgs args)
        {
        }

        /// <summary>
        /// Finds a global element named rootNode, but only in a schema whose target namespace
        /// equals the root's namespace. It looks first at the schema's own elements, then
        /// recursively at the schemas its includes point to, and returns null when none declares
        /// the element.
        /// </summary>
        private XmlSchemaElement GetStartElement(XmlSchema schema, XmlQualifiedName rootNode)
        {
            if (schema.TargetNamespace == rootNode.Namespace)
            {
                foreach(XmlSchemaElement element in schema.Elements.Values)
                {
                    if(element.QualifiedName == rootNode)
                    {
                        return element;
                    }
                }

                //search in includes too
                foreach (XmlSchemaObject element in schema.Includes)
                {
                    var externalRef = (XmlSchemaExternal)element;
                    var result = GetStartElement(externalRef.Schema, rootNode);
                    if (result != null)
                    {
                        return result;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Compiles the schema in a fresh XmlSchemaSet. The XmlTextResolver collects the text of
        /// every include and import it resolves, and that list becomes CompiledSchemas. Compilation
        /// fills the post-compilation properties, such as ElementSchemaType and AttributeUses, that
        /// the rest of the builder reads.
        /// </summary>
        private void CompileSchema(XmlSchema schema)
        {
            var set = new XmlSchemaSet();
            var schemaCompilationCollector = new XmlTextResolver();
            set.XmlResolver = schemaCompilationCollector;
            set.ValidationEventHandler += ValidationCallbackOne;
            set.Add(schema);
            set.Compile();
            CompiledSchemas = new SchemaUriTextPairList(schemaCompilationCollector.CompiledSchemas);
        }

        /// <summary>
        /// Throws for every event, warnings included, so compiling either succeeds cleanly or
        /// aborts with the localized validation message.
        /// </summary>
        private static void ValidationCallbackOne(object sender, ValidationEventArgs args)
        {
            throw new XmlObjectBuilderException(string.Format(Localizable.Messages.SchemaValidationErrors_P0.Text, args.Message), args.Exception);
        }

        /// <summary>
        /// Resets the namespace helper for this schema and builds one meta per global element.
        /// Elements of simple type are skipped, so a schema whose only globals are simple gives an
        /// empty array.
        /// </summary>
        private XmlMetaObject[] GetObjects(XmlSchema schema)
        {
            _NamespaceHelper = new XmlNamespaceHelper(schema);
            var topLevels = new List<XmlMetaObject>();

            foreach (XmlSchemaElement element in schema.Elements.Values)
            {
                if (element.ElementSchemaType is XmlSchemaSimpleType)
                {
                    continue;
                }

                var meta = BuildComplexType(element);
                topLevels.Add(meta);
            }

            return topLevels.ToArray();

        }

        /// <summary>
        /// Always walks the element's type, even when _Types already holds it, in which case
        /// ProcessComplexType just links the new meta to the existing one.
        /// </summary>
        private XmlMetaObject BuildComplexType(XmlSchemaElement element)
        {
            var result = CreateMetaObject(element);
            ProcessComplexType(result, element.ElementSchemaType as XmlSchemaComplexType);

            return result;
        }

        /// <summary>
        /// Sends an element either to a scalar or simple-collection path or to a nested-object
        /// path, depending on whether its compiled type is simple.
        /// </summary>
        private void ProcessElement(XmlMetaObject meta, XmlSchemaElement element, bool isCollection)
        {
            if (element.ElementSchemaType is XmlSchemaSimpleType)
            {
                AddSimpleElement(meta, element, isCollection);
            }
            else
            {
                AddComplexElement(meta, element, isCollection);
            }
        }

        /// <summary>
        /// Elements that IsEmptyElement treats as empty get a shallow meta and no type walk: a
        /// child meta when repeated, otherwise a plain meta element. Any other element gets a full
        /// meta object added through AddToContainer.
        /// </summary>
        private void AddComplexElement(XmlMetaObject container, XmlSchemaElement element, bool isCollection)
        {
            if (IsEmptyElement(element))
            {
                if (isCollection || IsParticleACollection(element))
                {
                    AddToMetaChildCollection(container, element);
                }
                else
                {
                    AddToMetaElementCollection(container, element);
                }

                return;
            }

            var newMeta = CreateMetaObject(element);
            // Repetition counts when either the element itself or an enclosing group allows more
            // than one occurrence.
            var collection = IsParticleACollection(element) || isCollection;
            var baseType = (XmlSchemaComplexType)element.ElementSchemaType;
            AddToContainer(container, newMeta, collection, baseType);
        }

        /// <summary>
        /// Walks the type before adding the object, so the object carries its members when it is
        /// placed. Subtypes go into the same container and as the same kind of entry as their base.
        /// </summary>
        private void AddToContainer(XmlMetaObject container, XmlMetaObject newObject, bool collection, XmlSchemaComplexType type)
        {
            ProcessComplexType(newObject, type);
            if (collection)
            {
                AddToMetaChildCollection(container, newObject);
            }
            else
            {
                AddToMetaReferencedCollection(container, newObject);
            }

            if (!IsJson)
            {
                AddSubtypes(container, newObject, type, collection);
            }
        }

        /// <summary>
        /// Does nothing unless UsesSubtypes is true, which also means the TryGet below finds a
        /// non-null entry. Subtype names missing from the schema, looked up in the base type's
        /// namespace, are removed from the shared polymorphic list. Each remaining subtype gets a
        /// meta linked to its super meta, and AddToContainer may add further subtypes of its own.
        /// </summary>
        private void AddSubtypes(XmlMetaObject container, XmlMetaObject superMeta, XmlSchemaComplexType baseType, bool isCollection)
        {
            if (!UsesSubtypes(baseType))
            {
                return;
            }

            Polymorphics.TryGet(baseType.QualifiedName.Name, out var polymorphicType);
            // Going backwards keeps the indices still to be visited valid while entries are
            // removed.
            for (int i = polymorphicType.Subtypes.Count - 1; i >= 0; i--)
            {
                var s = polymorphicType.Subtypes[i];

                var complexSubtype = (XmlSchemaComplexType)XmlSchema.SchemaTypes[new XmlQualifiedName(s, baseType.QualifiedName.Namespace)];
                if (complexSubtype == null)
                {
                    polymorphicType.Subtypes.RemoveAt(i);
                }
            }

            foreach (var polymorphicSubtype in polymorphicType.Subtypes)
            {
                var complexSubtype = (XmlSchemaComplexType)XmlSchema.SchemaTypes[new XmlQualifiedName(polymorphicSubtype, baseType.QualifiedName.Namespace)];

                var subMetaName = polymorphicSubtype;
                var subTypeObject = CreateMetaObject(complexSubtype, subMetaName, null);
                subTypeObject.SchemaType = complexSubtype;
                subTypeObject.IsPolymorphicSubtype = true;
                subTypeObject.SuperMeta = superMeta;
                superMeta.PolymorphicSubtypes.Add(subTypeObject);
                AddToContainer(container, subTypeObject, isCollection, complexSubtype);
            }
        }

        /// <summary>
        /// True only when the polymorphic list has an entry for the type's local name and that
        /// entry lists at least one subtype.
        /// </summary>
        private bool UsesSubtypes(XmlSchemaComplexType type)
        {
            Polymorphics.TryGet(type.QualifiedName.Name, out var polymorphicType);
            return polymorphicType != null && polymorphicType.Subtypes.Count > 0;
        }

        private void AddToMetaElementCollection(XmlMetaObject meta, XmlSchemaElement element)
        {
            var element1 = CreateMetaElement(element);
            AddMetaElement(meta, element1);
        }

        private void AddToMetaChildCollection(XmlMetaObject meta, XmlSchemaElement element)
        {
            var childObject = CreateMetaObject(element);
            AddToMetaChildCollection(meta, childObject);
        }

        /// <summary>
        /// A name already among Children is ignored. A name already among Referenced is moved here,
        /// so an element seen once as single and later as repeated ends up as a collection. A
        /// sequence number is given only when the child has none yet.
        /// </summary>
        private void AddToMetaChildCollection(XmlMetaObject container, XmlMetaObject childObject)
        {
            if (container.Children.Contains(childObject.Name))
            {
                return;
            }

            if (container.Referenced.Contains(childObject.Name))
            {
                container.Referenced.Remove(childObject.Name);
            }

            if (childObject.SequenceInParent == 0)
            {
                childObject.SequenceInParent = container.GetNextSequence();
            }
            if (childObject.SequenceInParent == 0 && container.Children.Count > 0)
            {
                Debugger.Break();
            }

            container.Children.Add(childObject);
        }

        /// <summary>
        /// Does nothing when the name is already present as either kind, so the first placement
        /// wins. Otherwise each call takes a new sequence number from the container.
        /// </summary>
        private void AddToMetaReferencedCollection(XmlMetaObject meta, XmlMetaObject refObject)
        {
            if (meta.Referenced.Contains(refObject.Name) || meta.Children.Contains(refObject.Name))
            {
                return;
            }

            refObject.SequenceInParent = meta.GetNextSequence();
            meta.Referenced.Add(refObject);
        }

        /// <summary>
        /// The meta name is the namespace-prefixed element name made into a valid name. The
        /// element's type is assumed to be complex here.
        /// </summary>
        private XmlMetaObject CreateMetaObject(XmlSchemaElement element)
        {
            var name = Common.MakeValidName(_NamespaceHelper.GetPrefixedQualifiedName(element.QualifiedName));
            var type = (XmlSchemaComplexType)element.ElementSchemaType;

            return CreateMetaObject(type, name, element);
        }

        /// <summary>
        /// Element-based metas record their XML name and allow null when minOccurs is below 1; for
        /// example, minOccurs="0" gives Floor(0) &lt; 1, so AllowsNull is true. Subtype and
        /// base-type metas pass no element and keep the defaults.
        /// </summary>
        private XmlMetaObject CreateMetaObject(XmlSchemaComplexType type, string metaName, XmlSchemaElement element)
        {
            var meta = new XmlMetaObject { Name = metaName };
            if (element != null)
            {
                meta.XmlElement = element.QualifiedName;
                meta.AllowsNull = Math.Floor(element.MinOccurs) < 1;
            }

            meta.SchemaType = type;
            // Mixed content, or simple content such as text with attributes, needs a "Text"
            // element to hold the character data.
            var isMixed = type.IsMixed || (type.ContentModel is XmlSchemaComplexContent content1 && content1.IsMixed) || type.ContentModel is XmlSchemaSimpleContent;
            if (isMixed)
            {
                AddElement(meta, "Text");
            }

            if (!IsJson && AddInnerXmlNode)
            {
                AddElement(meta, "$InnerXml");
            }
            return meta;
        }


        /// <summary>
        /// Adds a string text member by name, leaving out names that are already present.
        /// </summary>
        private void AddElement(XmlMetaObject meta, string name)
        {
            var innerXml = new XmlMetaElement { Name = name, XmlNodeType = XmlNodeType.Text, DataType = Core.DataType.String };
            if (!meta.Elements.Contains(innerXml.Name))
            {
                meta.Elements.Add(innerXml);
            }
        }

        /// <summary>
        /// Treats an element as empty when its type is not complex, or when its content type is
        /// Empty. Attributes or a non-empty sequence make it non-empty. Any other case, such as a
        /// choice with no attributes, stays false and is walked in full.
        /// </summary>
        private bool IsEmptyElement(XmlSchemaElement element)
        {
            var isEmpty = false;
            if (!(element.ElementSchemaType is XmlSchemaComplexType type))
            {
                isEmpty = true;
            }
            else if (type.AttributeUses.Count > 0)
            {
                isEmpty = false;
            }
            else if (type.ContentTypeParticle is XmlSchemaSequence sequence && sequence.Items.Count > 0)
            {
                isEmpty = false;
            }
            else if (type.ContentType == XmlSchemaContentType.Empty)
            {
                isEmpty = true;
            }

            return isEmpty;
        }

        /// <summary>
        /// Maps a simple-typed element to a meta element. Nullability comes from nillable, while
        /// required means minOccurs of at least 1, so minOccurs="0" gives IsRequired false.
        /// </summary>
        private XmlMetaElement CreateMetaElement(XmlSchemaElement element)
        {
            var metaElement = new XmlMetaElement();
            var prefixedQName = _NamespaceHelper.GetPrefixedQualifiedName(element.QualifiedName);
            metaElement.Name = Common.MakeValidName(prefixedQName);
            metaElement.XmlElement = element.QualifiedName;
            metaElement.XmlTypeCode = element.ElementSchemaType.TypeCode;
            metaElement.DataType = GetDataType(element.ElementSchemaType.TypeCode);
            metaElement.XmlNodeType = XmlNodeType.Element;
            metaElement.AllowsNull = element.IsNillable;
            metaElement.IsRequired = Math.Floor(element.MinOccurs) > 0;
            return metaElement;
        }

        /// <summary>
        /// With isBaseClass false, the type is registered in _Types, or linked to its existing meta
        /// and left at once. With isBaseClass true, registration is skipped so the base type's
        /// members can be merged into the current meta. Base members are processed before the
        /// type's own attributes and content, so they get the lower sequence numbers.
        /// </summary>
        private void ProcessComplexType(XmlMetaObject meta, XmlSchemaComplexType type, bool isBaseClass = false)
        {
            if (_Types.ContainsKey(type) && !isBaseClass)
            {
                meta.SetExternalType(_Types[type]);
                return;
            }

            if (!isBaseClass)
            {
                _Types[type] = meta;
            }

            // Only types derived through a content model have a base to follow; a type whose base
            // is simple goes straight to attributes and content.
            if (type.BaseXmlSchemaType != null && type.ContentModel != null)
            {
                if (type.BaseXmlSchemaType is XmlSchemaComplexType baseType)
                {
                    // In separate mode the base gets a meta of its own named after the base type.
                    // Otherwise its members are flattened into meta.
                    if (BaseTypeSeparate)
                    {
                        if (!_Types.ContainsKey(baseType))
                        {
                            var baseMeta = CreateMetaObject(baseType, baseType.Name, null);
                            ProcessComplexType(baseMeta, baseType, true);
                        }
                    }
                    else
                    {
                        ProcessComplexType(meta, baseType, true);
                    }
                }
            }

            // AddAttributes reads the compiled attribute uses, which already hold inherited
            // attributes; duplicate names are skipped.
            AddAttributes(meta, type);
            if (type.ContentModel != null)
            {
                ProcessContentModel(meta, type.ContentModel);
            }
            else
            {
                // A type without a content model takes its particle straight from Particle, with
                // no repetition handed down.
                ProcessParticle(meta, type.Particle, false);
            }
        }

        private void ProcessContentModel(XmlMetaObject meta, XmlSchemaContentModel contentModel)
        {
            if (contentModel is XmlSchemaSimpleContent simpleContent)
            {
                ProcessSimpleContent(meta, simpleContent);
            }
            else if (contentModel is XmlSchemaComplexContent complexContent)
            {
                ProcessComplexContent(meta, complexContent);
            }
        }

        private void ProcessComplexContent(XmlMetaObject meta, XmlSchemaComplexContent content)
        {
            if (content.Content is XmlSchemaComplexContentExtension extension)
            {
                ProcessComplexContentExtension(meta, extension);
            }
            else if (content.Content is XmlSchemaComplexContentRestriction restriction)
            {
                ProcessComplexContentRestriction(meta, restriction);
            }
        }

        private void ProcessSimpleContentRestriction(XmlMetaObject meta, XmlSchemaSimpleContentRestriction restriction)
        {
        }

        private void ProcessSimpleContentExtension(XmlMetaObject meta, XmlSchemaSimpleContentExtension extension)
        {
        }

        private void ProcessComplexContentRestriction(XmlMetaObject meta, XmlSchemaComplexContentRestriction restriction)
        {

        }

        /// <summary>
        /// Only the particle the extension adds is walked, because the base part was processed
        /// earlier in ProcessComplexType.
        /// </summary>
        private void ProcessComplexContentExtension(XmlMetaObject meta, XmlSchemaComplexContentExtension extension)
        {
            if (extension.Particle is XmlSchemaGroupRef groupRef)
            {
                ProcessGroupRef(meta, groupRef, false);
            }
            else if (extension.Particle is XmlSchemaGroupBase groupBase)
            {
                ProcessGroupBase(meta, groupBase, false);
            }
        }

        private void ProcessGroupRef(XmlMetaObject meta, XmlSchemaGroupRef groupRef, bool isCollection)
        {
            ProcessGroupBase(meta, groupRef.Particle, isCollection);
        }

        /// <summary>
        /// Each group kind passes on its own repetition: a group allowed more than once marks every
        /// item inside it as a collection.
        /// </summary>
        private void ProcessGroupBase(XmlMetaObject meta, XmlSchemaGroupBase groupBase, bool isCollection)
        {
            if (groupBase is XmlSchemaAll all)
            {
                ProcessAll(meta, all, isCollection);
            }
            else if (groupBase is XmlSchemaChoice choice)
            {
                ProcessChoice(meta, choice, isCollection);
            }
            else if (groupBase is XmlSchemaSequence sequence)
            {
                ProcessSequence(meta, sequence, isCollection);
            }
        }

        private void ProcessAll(XmlMetaObject meta, XmlSchemaAll all, bool isCollection)
        {
            ProcessParticleCollection(meta, all.Items, isCollection || IsParticleACollection(all));
        }

        private void ProcessChoice(XmlMetaObject meta, XmlSchemaChoice choice, bool isCollection)
        {
            ProcessParticleCollection(meta, choice.Items, isCollection || IsParticleACollection(choice));
        }

        /// <summary>
        /// Every item of a group is treated as a particle and walked with the same repetition flag.
        /// </summary>
        private void ProcessParticleCollection(XmlMetaObject meta, XmlSchemaObjectCollection items, bool isCollection)
        {
            foreach (XmlSchemaObject item in items)
            {
                var particle = (XmlSchemaParticle)item;
                ProcessParticle(meta, particle, isCollection);
            }
        }

        /// <summary>
        /// Group references are unwrapped to their group, and nested groups recurse, so any nesting
        /// depth ends up at element particles.
        /// </summary>
        private void ProcessParticle(XmlMetaObject meta, XmlSchemaParticle particle, bool isCollection)
        {
            if (particle is XmlSchemaAny any)
            {
                ProcessAny(meta, any, isCollection);
            }
            else if (particle is XmlSchemaElement element)
            {
                ProcessElement(meta, element, isCollection);
            }
            else if (particle is XmlSchemaGroupRef groupRef)
            {
                ProcessGroupRef(meta, groupRef, isCollection);
            }
            else if (particle is XmlSchemaGroupBase)
            {
                ProcessGroupBase(meta, particle as XmlSchemaGroupBase, isCollection);
            }
        }

        private void ProcessAny(XmlMetaObject meta, XmlSchemaAny any, bool isCollection)
        {

        }

        private void ProcessSequence(XmlMetaObject meta, XmlSchemaSequence sequence, bool isCollection)
        {
            ProcessParticleCollection(meta, sequence.Items, isCollection || IsParticleACollection(sequence));
        }

        /// <summary>
        /// Collapses XML Schema type codes to the core data types: string-like codes become String,
        /// base64Binary becomes ByteArray, the date and time codes become Date, and decimal, float
        /// and double become Real. The integer family and the gYear, gMonth and gDay codes become
        /// Integer, so xs:gYear maps to Integer.
        /// </summary>
        private DataType GetDataType(XmlTypeCode typeCode)
        {
            switch (typeCode)
            {
                case XmlTypeCode.None:
                case XmlTypeCode.Item:
                case XmlTypeCode.AnyAtomicType:
                case XmlTypeCode.UntypedAtomic:
                case XmlTypeCode.String:
                case XmlTypeCode.Duration:
                case XmlTypeCode.HexBinary:
                case XmlTypeCode.AnyUri:
                case XmlTypeCode.QName:
                case XmlTypeCode.Notation:
                case XmlTypeCode.NormalizedString:
                case XmlTypeCode.Token:
                case XmlTypeCode.Language:
                case XmlTypeCode.NmToken:
                case XmlTypeCode.Name:
                case XmlTypeCode.NCName:
                case XmlTypeCode.Id:
                case XmlTypeCode.Idref:
                case XmlTypeCode.Entity:
                    return Core.DataType.String;
                case XmlTypeCode.Base64Binary:
                    return Core.DataType.ByteArray;
                case XmlTypeCode.Boolean:
                    return Core.DataType.Boolean;
                case XmlTypeCode.DateTime:
                case XmlTypeCode.Time:
                case XmlTypeCode.Date:
                    return DataType.Date;
                case XmlTypeCode.Decimal:
                case XmlTypeCode.Float:
                case XmlTypeCode.Double:
                    return Core.DataType.Real;
                case XmlTypeCode.GYearMonth:
                case XmlTypeCode.GYear:
                case XmlTypeCode.GMonthDay:
                case XmlTypeCode.GDay:
                case XmlTypeCode.GMonth:
                case XmlTypeCode.Integer:
                case XmlTypeCode.NegativeInteger:
                case XmlTypeCode.Long:
                case XmlTypeCode.Int:
                case XmlTypeCode.Short:
                case XmlTypeCode.Byte:
                case XmlTypeCode.NonNegativeInteger:
                case XmlTypeCode.UnsignedLong:
                case XmlTypeCode.UnsignedInt:
                case XmlTypeCode.UnsignedShort:
                case XmlTypeCode.UnsignedByte:
                case XmlTypeCode.PositiveInteger:
                    return DataType.Integer;
                // Any code not listed stops the build instead of falling back to a default type.
                default:
                    throw new XmlObjectBuilderException(string.Format(Localizable.Messages.InvalidOrUnsupportedXmlTypeCodeP0.Text, typeCode));
            }
        }

        /// <summary>
        /// A simple element that may repeat becomes a child meta object with one "Text" member.
        /// Otherwise it is added to meta as a plain member.
        /// </summary>
        private void AddSimpleElement(XmlMetaObject meta, XmlSchemaElement simpleElement, bool isCollection)
        {
            var metaElement = CreateMetaElement(simpleElement);
            ProcessSimpleTypeContent(metaElement, ((XmlSchemaSimpleType)simpleElement.ElementSchemaType).Content);

            // For maxOccurs="unbounded", MaxOccurs holds decimal.MaxValue, so the MaxOccurs > 1
            // test already returns true.
            if (IsParticleACollection(simpleElement) || isCollection)
            {
                BuildSimpleTypeCollection(meta, metaElement, simpleElement);
            }
            else
            {
                AddMetaElement(meta, metaElement);
            }
        }

        /// <summary>
        /// The sequence number is taken before the duplicate check, so the container's counter
        /// moves on even when the name is already present.
        /// </summary>
        private static void AddMetaElement(XmlMetaObject meta, XmlMetaElement metaElement)
        {
            metaElement.SequenceInParent = meta.GetNextSequence();

            if (!meta.Elements.Contains(metaElement.Name))
            {
                meta.Elements.Add(metaElement);
            }
        }

        /// <summary>
        /// True when the particle may occur more than once: maxOccurs="2" gives 2 &gt; 1, while the
        /// default of 1 gives false.
        /// </summary>
        private bool IsParticleACollection(XmlSchemaParticle particle)
        {
            return particle.MaxOccursString == "unbound" || particle.MaxOccurs > 1;
        }

        /// <summary>
        /// Makes a wrapper object for a repeated simple element, carrying its name, XML name and
        /// simple type, with a single "Text" member. It is appended to Children with no duplicate
        /// check.
        /// </summary>
        private void BuildSimpleTypeCollection(XmlMetaObject meta, XmlMetaElement element, XmlSchemaElement schemaElement)
        {
            var metaCollection = new XmlMetaObject { Name = Common.MakeValidName(element.Name), XmlElement = element.XmlElement, SchemaType = schemaElement.ElementSchemaType };
            AddElement(metaCollection, "Text");
            metaCollection.Parent = meta;
            metaCollection.SequenceInParent = meta.GetNextSequence();
            meta.Children.Add(metaCollection);
        }

        private void ProcessSimpleTypeContent(XmlMetaElement metaElement, XmlSchemaSimpleTypeContent simpleTypeContent)
        {

        }

        private void ProcessSimpleContent(XmlMetaObject meta, XmlSchemaSimpleContent content)
        {
            if (content.Content is XmlSchemaSimpleContentExtension extension)
            {
                ProcessSimpleContentExtension(meta, extension);
            }
            else if (content.Content is XmlSchemaComplexContentRestriction)
            {
                ProcessSimpleContentRestriction(meta, content.Content as XmlSchemaSimpleContentRestriction);
            }
        }

        /// <summary>
        /// Uses post-compilation AttributeUses and skips names already present among meta's
        /// elements.
        /// </summary>
        private void AddAttributes(XmlMetaObject meta, XmlSchemaComplexType type)
        {
            foreach (XmlSchemaAttribute att in type.AttributeUses.Values)
            {
                var name = _NamespaceHelper.GetPrefixedQualifiedName(att.QualifiedName);
                if (!meta.Elements.Contains(name))
                {
                    AddAttribute(meta, att);
                }
            }
        }

        /// <summary>
        /// Prohibited attributes get no member. Others become Attribute-typed members, with the
        /// data type taken from the attribute's compiled simple type.
        /// </summary>
        private void AddAttribute(XmlMetaObject meta, XmlSchemaAttribute attribute)
        {
            if (attribute.Use == XmlSchemaUse.Prohibited)
            {
                return;
            }

            var metaElement = new XmlMetaElement();
            var prefixedQName = _NamespaceHelper.GetPrefixedQualifiedName(attribute.QualifiedName);
            metaElement.Name = Common.MakeValidName(prefixedQName);
            metaElement.XmlElement = attribute.QualifiedName;
            var schemaType = attribute.AttributeSchemaType;
            metaElement.DataType = GetDataType(schemaType.TypeCode);
            metaElement.XmlTypeCode = schemaType.TypeCode;
            metaElement.XmlNodeType = XmlNodeType.Attribute;
            // Both Optional and an unspecified use count as nullable; only Required makes the
            // member non-nullable.
            metaElement.AllowsNull = attribute.Use != XmlSchemaUse.Required;
            if (!meta.Elements.Contains(metaElement.Name))
            {
                meta.Elements.Add(metaElement);
            }
        }
    }
}
