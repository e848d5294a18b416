/*
 * Builds XML Schemas from an Element tree that is read from an XML file, XML text or a meta
 * object. GetSchema keeps one XmlSchema per target namespace in Set. An element from another
 * namespace is declared in that namespace's schema, referenced from the current one and imported
 * by file name. The instance keeps state across builds: IsJson, the schema file base path, a
 * counter for numbering file names, and a cache of complex types per element. Each build ends by
 * compiling the whole set, and the set can then be written out.
 */
using Selmerel.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using static Selmerel.Localization.Localizable;
using SchemaElement = System.Xml.Schema.XmlSchemaElement;


namespace Selmerel.Transfer.UiSupport
{
    /// <summary>
    /// This class helps build xml schemas for an xml layouts
    /// </summary>
    public class XmlSchemaBuilder
    {
        #region properties
        /// <summary>
        /// This accumulates every schema created by GetSchema for the lifetime of the builder. Each
        /// build adds to it and compiles it.
        /// </summary>
        public XmlSchemaSet Set { get;} = new XmlSchemaSet() ;

        /// <summary>
        /// When true, namespaces are ignored, so every element falls into the current schema, and
        /// leaf "item" elements are typed as string.
        /// </summary>
        public bool IsJson { get; set; }
        #endregion

        /// <summary>
        /// This is the base name for schema SourceUri values. Only Build(xmlFilePath,
        /// schemaFilePath, context) sets it.
        /// </summary>
        private string _FilePath;

        #region build metods  building from different structures
        /// <summary>
        /// Returns a built XmlSchema based on the xml file specified by the file path
        /// </summary>
        /// <param name="xmlFilePath">The file path of the xml document for schema to be crated</param>
        /// <param name="context">The IFileContext file context of the file to build the schema for</param>
        /// <returns>The XmlSchema that has been built</returns>
        public XmlSchema BuildFromXmlFile(string xmlFilePath , IFileContext context = null)
        {
            var element = BuildElement(xmlFilePath, context);
            return BuildSchema(element);
        }

        public XmlSchema BuildFromXml(string sample, bool isJson)
        {
            using (var reader = XmlReader.Create(new StringReader(sample)))
            {
                return BuildFromXml(reader, isJson);
            }
        }

        public XmlSchema BuildFromXml(XmlReader reader, bool isJson)
        {
             // The flag is stored on the instance, so it also applies to later builds that do not
             // set it.
             IsJson = isJson;
            var element = BuildElement(reader);
            return BuildSchema(element);
        }

        public XmlSchema Build(IMetaObject meta, ElementBuilderOptions options)
        {
            var builder = new BuildElementFromMetaObject();
            var element = builder.Build(meta, options);
            return BuildSchema(element);
        }

        private XmlSchema BuildSchema(Element element)
        {
            // Compile validates the entire set. The handler turns errors into TransferException
            // and lets warnings through. The handler is attached again on each call.
            XmlSchema schema = Build(element);
            Set.ValidationEventHandler += schema_ValidationEventHandler;
            Set.Compile();
            return schema;
        }

        public XmlSchema Build(string xmlFilePath, string schemaFilePath, IFileContext context = null)
        {
            // This must be set before building, because GetSchema reads it when it creates each
            // new schema.
            _FilePath = schemaFilePath;
            return BuildFromXmlFile(xmlFilePath, context);
        }
        #endregion

        #region build xmlElement from an Element
        private Element BuildElement(string filePath, IFileContext context = null)
        {
            var builder = new ElementBuilder
            {
                IsJson = IsJson
            };
            return builder.BuildElement(filePath, context);
        }

        private Element BuildElement(XmlReader reader)
        {
            var builder = new ElementBuilder
            {
                IsJson = IsJson
            };
            return builder.BuildElement(reader);
        }

        private void schema_ValidationEventHandler(object sender, ValidationEventArgs e)
        {
            if (e.Severity == XmlSeverityType.Error)
            {
                throw new TransferException(string.Format(Messages.ErrorInGeneratedSchemaP0.Text, e.Message));
            }
        }
        #endregion

        #region private methods

        /// <summary>
        /// Builds a Schema from an Element
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        private XmlSchema Build(Element element)
        {
            // The root is placed in the schema for its own namespace, which is found or created,
            // and is declared there as a top-level element.
            XmlSchema schema = GetSchema(element);
            SchemaElement xmlElement = BuildXmlElement(element, schema);
            schema.Items.Add(xmlElement);
            
            return schema;
        }

        private bool DoesElementBelongToSchema(XmlSchema schema, Element element)
        {
            if (IsJson)
            {
                return true;
            }

            // A namespace matches when it is equal or when both sides are null or empty. For
            // example, a schema with no target namespace and an element with namespace "" match
            // through the second clause.
            return schema.TargetNamespace == element.namespaceUri ||
                   (string.IsNullOrEmpty(schema.TargetNamespace) && string.IsNullOrEmpty(element.namespaceUri));
        }

        /// <summary>
        /// Complex types are cached per Element instance. BuildComplexType registers the new type
        /// before filling it, so an element reached again while its own content is being built
        /// reuses the same type.
        /// </summary>
        private readonly Dictionary<Element, XmlSchemaComplexType> _PriorElements = new Dictionary<Element, XmlSchemaComplexType>();

        private SchemaElement BuildXmlElement(Element element, XmlSchema schema)
        {
            return BuildXmlElement(element, schema, true);
        }

        /// <summary>
        /// Pass includeMinMax as false for global declarations, because XSD forbids minOccurs and
        /// maxOccurs on top-level elements.
        /// </summary>
        private SchemaElement BuildXmlElement(Element element, XmlSchema schema, bool includeMinMax)
        {
            var xmlElement = new SchemaElement();

            if (DoesElementBelongToSchema(schema, element))
            {
                xmlElement.Name = string.IsNullOrEmpty(element.LocalName) ? element.Name : element.LocalName;

                // A repeated element becomes optional and unbounded. For example, MaxOccurs 3
                // gives minOccurs "0" and maxOccurs "unbounded".
                if (includeMinMax && element.MaxOccurs > 1)
                {
                    xmlElement.MinOccursString = "0";
                    xmlElement.MaxOccursString = "unbounded";
                }

                // In JSON, leaf "item" elements, which are array entries, are always typed as
                // xs:string, whatever type was detected.
                if (IsJson && element.Name == "item" && element.Children.Count == 0)
                {
                    xmlElement.SchemaTypeName = new XmlQualifiedName(GetXmlTypeName(DataType.String), "http://www.w3.org/2001/XMLSchema");
                }
                else if (element.Attributes.Count > 0 || element.Children.Count > 0)
                {
                    xmlElement.SchemaType = BuildComplexType(element, schema);
                }
                else
                {
                    // A leaf with no attributes gets the built-in XSD type mapped from its
                    // detected data type.
                    xmlElement.SchemaTypeName = new XmlQualifiedName(GetXmlTypeName(element.TypeBuilder.DataType), "http://www.w3.org/2001/XMLSchema");
                }

                return xmlElement;
            }

            // The element belongs to another namespace. It is declared globally in that
            // namespace's schema, and the current schema refers to it by qualified name.
            XmlSchema namespaceElementSchema = GetSchema(element);
            var import = new XmlSchemaImport
            {
                SchemaLocation = FilePath.GetFileName(namespaceElementSchema.SourceUri),
                Namespace = namespaceElementSchema.TargetNamespace
            };

            // The check uses the schema's prefix declarations, so the import and the prefix are
            // added only for the first element from that namespace.
            if (!DoesSchemaContainINamespace(schema, namespaceElementSchema.TargetNamespace))
            {
                schema.Includes.Add(import);
                schema.Namespaces.Add(element.Prefix, element.namespaceUri);
            }

            // The recursive call runs against the foreign schema, so it takes the branch above and
            // builds the full declaration without occurrence bounds.
            SchemaElement xmlNamespaceElement = BuildXmlElement(element, namespaceElementSchema, false);
            xmlElement.RefName = new XmlQualifiedName(element.LocalName, element.namespaceUri);
            if (includeMinMax && element.MaxOccurs > 1)
            {
                xmlElement.MinOccursString = "0";
                xmlElement.MaxOccursString = "unbounded";
            }

            // This prevents a second global declaration with the same name when the element
            // appears several times.
            if (!DoesSchemaDeclareElement(namespaceElementSchema, xmlNamespaceElement.Name))
            {
                namespaceElementSchema.Items.Add(xmlNamespaceElement);
            }

            return xmlElement;
        }
       

        /// <summary>
        /// The counter starts at -1, so the first schema keeps the given path. For example,
        /// "out.xsd" is followed by "out1.xsd" and then "out2.xsd" in the same folder.
        /// </summary>
        private int _Suffix = -1;
        private string GetSchemaFileName(string filePath)
        {
            if (++_Suffix == 0)
            {
                return filePath;
            }

            string folderPath = FilePath.GetDirectoryName(filePath, true);
            string extension = FilePath.GetExtension(filePath);
            string fileNameWithoutExtension = FilePath.GetFileNameWithoutExtension(filePath);
            string newFileName = fileNameWithoutExtension + _Suffix.ToString() + extension;
            return FilePath.Combine(folderPath, newFileName);
        }

        private bool DoesSchemaDeclareElement(XmlSchema schema, string name)
        {
            foreach (XmlSchemaObject item in schema.Items)
            {
                var declared = item as SchemaElement;
                if (declared != null && declared.Name == name)
                {
                    return true;
                }
            }

            return false;
        }

        private bool DoesSchemaContainINamespace(XmlSchema schema, string namespaceName)
        {
            // Each entry is a qualified name whose Namespace holds the declared URI, and the match
            // ignores the prefix.
            var namespaces = schema.Namespaces.ToArray();
            foreach (var name in namespaces)
            {
                if (name.Namespace == namespaceName)
                {
                    return true;
                }
            }

            return false;
        }

        private XmlSchema GetSchema(Element element)
        {
            // The first schema in the set whose namespace matches is reused. For JSON this is
            // always the first schema, if one exists.
            foreach (XmlSchema xmlSchema in Set.Schemas())
            {
                if (DoesElementBelongToSchema(xmlSchema, element))
                {
                    return xmlSchema;
                }
            }

            var newSchema = new XmlSchema();
            // A schema for the empty namespace gets no target namespace or prefix, and keeps the
            // unqualified element form.
            if (!string.IsNullOrEmpty(element.namespaceUri))
            {
                newSchema.TargetNamespace = element.namespaceUri;
                newSchema.Namespaces.Add(element.Prefix, element.namespaceUri);
                // Qualified form makes local elements in this schema carry the namespace, as they
                // do in the source document.
                newSchema.ElementFormDefault = System.Xml.Schema.XmlSchemaForm.Qualified;
            }

            if (!string.IsNullOrEmpty(_FilePath))
            {
                newSchema.SourceUri = GetSchemaFileName(_FilePath);
            }

            Set.Add(newSchema);
            return newSchema;
        }

        /// <summary>
        /// Types without a specific mapping fall back to "string". For example, DataType.Date maps
        /// to "dateTime" and DataType.Integer maps to "long".
        /// </summary>
        private string GetXmlTypeName(DataType dataType)
        {
            switch (dataType)
            {
                case DataType.Integer:
                    return "long";

                case DataType.Real:
                    return "double";

                case DataType.Date:
                    return "dateTime";

                case DataType.Boolean:
                    return "boolean";

                default:
                    return "string";
            }
        }

        private XmlSchemaType BuildComplexType(Element element, XmlSchema schema)
        {
            if (_PriorElements.ContainsKey(element))
            {
                return _PriorElements[element];
            }

            var type = new XmlSchemaComplexType();
            _PriorElements[element] = type;

            // An element with attributes but no children becomes string simple content extended
            // with the attributes. An element with children becomes a sequence.
            if (element.Attributes.Count > 0 && element.Children.Count == 0)
            {
                BuildSimpleContent(type, element, schema);
            }
            else if (element.Children.Count > 0)
            {
                BuildComplexContent(type, element, schema);
            }

            return type;
        }

        private void BuildComplexContent(XmlSchemaComplexType type, Element element, XmlSchema schema)
        {
            var sequence = new XmlSchemaSequence();

            foreach (Element child in element.Children)
            {
                // Children keep document order, and each gets occurrence bounds from its own
                // MaxOccurs.
                sequence.Items.Add(BuildXmlElement(child, schema));
            }

            type.Particle = sequence;

            AddAttributes(element, type.Attributes, schema);
            // Text alongside child elements requires mixed content.
            if (element.HasText && element.Children.Count > 0)
            {
                type.IsMixed = true;
            }
        }

        private void BuildSimpleContent(XmlSchemaComplexType type, Element element, XmlSchema schema)
        {
            var simpleContent = new XmlSchemaSimpleContent();
            var extension = new XmlSchemaSimpleContentExtension();

            // The text of an attribute-only element is always typed as xs:string.
            extension.BaseTypeName = new XmlQualifiedName("string", "http://www.w3.org/2001/XMLSchema");

            type.ContentModel = simpleContent;
            simpleContent.Content = extension;

            AddAttributes(element, extension.Attributes, schema);
        }

        private void AddAttributes(Element element, XmlSchemaObjectCollection attributes, XmlSchema schema)
        {
            foreach (SchemaAttribute attribute in element.Attributes)
            {
                var xmlAttribute = new XmlSchemaAttribute
                {
                    Name = attribute.Name
                };

                // Names containing a colon are skipped. These are prefixed attributes, and
                // XmlSchemaAttribute.Name must be a name without a prefix.
                if (!xmlAttribute.Name.Contains(":"))
                {
                    xmlAttribute.SchemaTypeName = new XmlQualifiedName(GetXmlTypeName(attribute.DataType), "http://www.w3.org/2001/XMLSchema");
                    attributes.Add(xmlAttribute);
                }
            }
        }
        #endregion
    }
}
