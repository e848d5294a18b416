/*
 * Turns an XML document, or a JSON document that JsonReaderWriterFactory exposes as XML, into
 * XmlDataObject records shaped by an XmlMetaObject tree. ReadNextRecord walks the elements forward
 * and maps each one to an ObjectPath in the meta tree. Anything that is neither the source path
 * nor one of its ancestors is skipped. Ancestors are read shallowly and kept on _ObjectStack,
 * where they are used to resolve the meta of nested elements. Each element that matches the source
 * path is built in full by BuildObject and its helpers, then wrapped in newly created parent
 * objects up to the top meta. Open must run before any reading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Enumerating yields the same records as repeated ReadNextRecord calls and shares the reader
    /// position with them, so mixing the two continues from wherever the last one stopped.
    /// </summary>
    internal class XmlDataReader : IEnumerable
    {
        /// <summary>
        /// Holds the ancestors of the current reader position, with the root at the bottom.
        /// ReadNextRecord pushes an ancestor when it steps into it. An ancestor is popped when its
        /// child collection element ends or when the reader leaves it.
        /// </summary>
        private readonly Stack<XmlDataObject> _ObjectStack = new Stack<XmlDataObject>();
        /// <summary>
        /// Both constructors set this to false, so Close leaves the stream open and the caller must
        /// close it.
        /// </summary>
        private readonly bool _OwnsStream;
        private readonly bool IsJson;

        /// <summary>
        /// Encoding used for JSON input and for the bytes XmlStringDataReader makes from a string;
        /// XML input goes through XmlReader.Create, which detects its own encoding.
        /// </summary>
        public string EncodingName = Encoding.UTF8.WebName;

        /// <summary>
        /// Created once on first use through FragmentSettings, so later changes to ValidationType
        /// or ValidationFlags do not reach inner-XML fragment readers.
        /// </summary>
        private XmlReaderSettings _FragmentSettings;
        private XmlNamespaceHelper _NamespaceHelper;
        private XmlSchema _Schema;
        private XmlMetaObject _TopMetaObject;
        private ObjectPath _TopMetaPath;
        protected XmlReader _XmlReader;
        private ObjectPath SourcePath;

        /// <summary>
        /// When set, schema problems are reported here with line and position and reading
        /// continues; when null, the first problem throws XmlDataReaderException.
        /// </summary>
        public EventHandler<XmlValidationErrorEventArgs> ValidationError;

        /// <summary>
        /// Leaves Stream null; readers are then supplied through CreateReader(Stream) or by
        /// assigning _XmlReader directly, as XmlStringDataReader does.
        /// </summary>
        public XmlDataReader(XmlSchema schema, XmlMetaObject meta, ObjectPath sourcePath, bool isJson)
        {
            _OwnsStream = false;
            Init(schema, meta, sourcePath);
            IsJson = isJson;
        }

        public XmlDataReader(Stream stream, XmlSchema schema, XmlMetaObject topObject, ObjectPath sourcePath, bool isJson)
        {
            Stream = stream;
            _OwnsStream = false;
            Init(schema, topObject, sourcePath);
            IsJson = isJson;
        }

        protected Stream Stream { get; }

        /// <summary>
        /// The default processes identity constraints and allows xml: attributes; the value is only
        /// read when a reader is created.
        /// </summary>
        public XmlSchemaValidationFlags ValidationFlags { get; set; } = XmlSchemaValidationFlags.ProcessIdentityConstraints | XmlSchemaValidationFlags.AllowXmlAttributes;

        /// <summary>
        /// Read by GetSettings when a reader is created; only Schema turns on XSD validation, and
        /// every other value maps to no validation.
        /// </summary>
        public XmlValidationType ValidationType { get; set; } = XmlValidationType.None;

        public IFlowRuntimeContext Context { get; set; }

        private XmlReaderSettings FragmentSettings => _FragmentSettings ?? (_FragmentSettings = GetSettings(true));

        /// <summary>
        /// topObject must not be null. _TopMetaPath is a one-node path named after the top meta and
        /// is validated against it; GetMetaObject reads its Meta when the stack is empty.
        /// </summary>
        private void Init(XmlSchema schema, XmlMetaObject topObject, ObjectPath sourcePath)
        {
            _Schema = schema;
            _NamespaceHelper = new XmlNamespaceHelper(schema);
            _TopMetaObject = topObject;
            SourcePath = sourcePath;
            _TopMetaPath = new ObjectPath(topObject.Name);
            _TopMetaPath.Validate(topObject);
        }

        /// <summary>
        /// For a polymorphic wrapper, the path is extended by the name of its first referenced
        /// member, so the wrapped object becomes the source rather than the wrapper.
        /// </summary>
        private void SetSourcePath(ObjectPath sourcePath)
        {
            var node = (XmlMetaObject)sourcePath.Meta;
            if (node.IsPolymorphicWrapper)
            {
                SourcePath = new ObjectPath(sourcePath, sourcePath.Meta.GetReferencedAt(0).Name);
            }
            else
            {
                SourcePath = sourcePath;
            }
        }

        private XmlQualifiedName GetQualifiedName(XmlReader reader)
        {
            return new XmlQualifiedName(reader.LocalName, reader.NamespaceURI);
        }

        /// <summary>
        /// The stream is closed only when owned, which neither constructor sets.
        /// </summary>
        public void Close()
        {
            _XmlReader?.Close();
            if (_OwnsStream)
            {
                Stream?.Close();
            }
        }

        /// <summary>
        /// Each call builds a new schema set holding _Schema. Fragment settings use
        /// ConformanceLevel.Auto so that inner XML with several top-level elements or bare text can
        /// be parsed.
        /// </summary>
        private XmlReaderSettings GetSettings(bool fragment = false)
        {
            var settings = new XmlReaderSettings();
            var schemaSet = new XmlSchemaSet();
            schemaSet.Add(_Schema);
            settings.Schemas = schemaSet;

            if (fragment)
            {
                settings.ConformanceLevel = ConformanceLevel.Auto;
            }
            settings.ValidationType = ValidationType == XmlValidationType.Schema ? System.Xml.ValidationType.Schema : System.Xml.ValidationType.None;
            // Whitespace nodes are dropped, so the node-type switches below never see them;
            // character checking is off, and DTDs are ignored rather than rejected.
            settings.IgnoreWhitespace = true;
            settings.ValidationFlags = ValidationFlags;
            settings.CheckCharacters = false;

            settings.DtdProcessing = DtdProcessing.Ignore;

            settings.ValidationEventHandler += ValidationErrorHandler;
            return settings;
        }

        private void ValidationErrorHandler(object sender, ValidationEventArgs args)
        {
            if (ValidationError != null)
            {
                var eventArgs = new XmlValidationErrorEventArgs { Message = args.Message };
                // Line data always comes from the main reader, even while a fragment reader is
                // validating inner XML.
                if (_XmlReader is IXmlLineInfo lineInfo)
                {
                    eventArgs.Line = lineInfo.LineNumber;
                    eventArgs.Position = lineInfo.LinePosition;
                }
                ValidationError(this, eventArgs);
            }
            else
            {
                // With no subscriber, the first schema problem stops reading and carries the
                // validator's message.
                throw new XmlDataReaderException(args.Message);
            }
        }

        /// <summary>
        /// 0 when no reader is open or the reader gives no line info.
        /// </summary>
        public int LineNumber => (_XmlReader as IXmlLineInfo)?.LineNumber ?? 0;

        public int LinePosition => (_XmlReader as IXmlLineInfo)?.LinePosition ?? 0;

        /// <summary>
        /// Rewinds to the start, so the stream must be seekable. The XML schema settings are built
        /// at this point from the current ValidationType and ValidationFlags.
        /// </summary>
        public void Open()
        {
            Stream.Position = 0;
            _XmlReader = CreateReader();
        }

        protected virtual XmlReader CreateReader()
        {
            return CreateReader(Stream);
        }

        protected XmlReader CreateReader(Stream stream)
        {
            // JSON is exposed by JsonReaderWriterFactory as XML elements. This path gets no schema
            // settings, so ValidationError is never raised for JSON. The quotas remove the string
            // content length limit.
            return IsJson
                ? JsonReaderWriterFactory.CreateJsonReader(
                    stream, Encoding.GetEncoding(EncodingName),
                    new XmlDictionaryReaderQuotas()
                    {
                        MaxStringContentLength = int.MaxValue,
                    },
                    null)
                : XmlReader.Create(stream, GetSettings());
        }

        public IEnumerator GetEnumerator()
        {
            XmlDataObject xmlObject;
            while ((xmlObject = ReadNextRecord()) != null)
            {
                yield return xmlObject;
            }
        }
        /// <summary>
        /// True when path is the source path or lies above it. A path whose IsElement is false also
        /// counts when its Meta is the same object as the source's meta.
        /// </summary>
        private bool IsSourceOrAncestor(ObjectPath path)
        {
            if (!path.IsElement && ReferenceEquals(path.Meta, SourcePath.Meta))
            {
                return true;
            }

            return path.Equals(SourcePath) || ObjectPath.IsAncestorOf(path, SourcePath);
        }

        /// <summary>
        /// Returns the next source object wrapped in its ancestors, or null at end of input.
        /// XmlException and IOException are rethrown as XmlDataReaderException, so callers see a
        /// single exception type.
        /// </summary>
        public XmlDataObject ReadNextRecord()
        {
            try
            {
                var objectStack = _ObjectStack;
                var reader = _XmlReader;
                while (!reader.EOF)
                {
                    // Along the way, this also pops stack entries whose child collection element
                    // has ended.
                    if (!MoveToStartOfElement(objectStack, reader)) break;
                    var elementName = GetQualifiedName(reader);
                    // MoveToStartOfElement can return true at end of input, so EOF is checked
                    // again before anything is built.
                    if (reader.EOF) { break; }
                    var path = GetMetaObject(objectStack, elementName);

                    if (path == null)
                    {
                        // Elements with no meta in the current context are skipped together with
                        // their whole subtree.
                        reader.Skip();
                        continue;
                    }

                    // Elements off the route to the source path are skipped together with their
                    // subtree.
                    if (!IsSourceOrAncestor(path))
                    {
                        reader.Skip();
                        continue;
                    }

                    // Only the source itself is read with its descendants; an ancestor contributes
                    // just its attributes.
                    var buildDescendents = path.Equals(SourcePath);
                    var xmlObject = BuildObject(reader, (XmlMetaObject)path.Meta, buildDescendents);
                    // Returns at once for the source, or for any listed subtype under a
                    // polymorphic wrapper. The stack is left as is, so the next call continues
                    // inside the same ancestors.
                    if (IsSourcePath(xmlObject))
                        return CreateAncestors(xmlObject);

                    // Links the ancestor to the enclosing one; the first object pushed has no
                    // parent.
                    if (objectStack.Count > 0)
                        xmlObject.Parent = objectStack.Peek();
                    objectStack.Push(xmlObject);
                    // Loops until the reader stands on a member element, in which case the
                    // ancestor stays pushed. Non-member elements are skipped; leaving the ancestor
                    // pops it.
                    while (!MoveToNextChildElement(reader, xmlObject.XmlMeta.XmlChildCollectionElement, xmlObject))
                    {
                        if (reader.NodeType == XmlNodeType.Element)
                            reader.Skip();
                        else
                        {
                            objectStack.Pop();
                            break;
                        }
                    }
                }
            }
            catch (XmlException ex)
            {
                throw new XmlDataReaderException("Encountered an error reading near '" + _XmlReader.Name + "': " + ex.Message, ex);
            }
            catch (IOException ex)
            {
                throw new XmlDataReaderException(ex.Message, ex);
            }
            return null;
        }

        /// <summary>
        /// Matches by meta identity first. For a polymorphic wrapper source, an object also matches
        /// when its meta name is in the subtype list of the wrapper's first referenced member.
        /// </summary>
        private bool IsSourcePath(XmlDataObject obj)
        {
            if (ReferenceEquals(obj.XmlMeta, SourcePath.Meta))
                return true;
            var objMeta = (XmlMetaObject)obj.Meta;
            var sourceMeta = (XmlMetaObject)SourcePath.Meta;
            return sourceMeta.IsPolymorphicWrapper && sourceMeta.Referenced[0].PolymorphicSubtypes.Contains(objMeta.Name);
        }

        /// <summary>
        /// Recursively places obj into a newly constructed parent, in its child collection or
        /// referenced slot as chosen by member type. This stops at the top meta or at a meta
        /// without a parent, and returns that top object. For a source path A/B/C it returns a new
        /// A holding a new B holding C. These parents are not the objects on _ObjectStack, so
        /// attribute values read into those are not carried over.
        /// </summary>
        private XmlDataObject CreateAncestors(XmlDataObject obj)
        {
            if (ReferenceEquals(obj.Meta, _TopMetaObject) || obj.Meta.Parent == null)
                return obj;

            var parent = new XmlDataObject(obj.Meta.Parent as XmlMetaObject, Context);
            var memberType = parent.Meta.GetMemberType(obj.Meta.Name);
            if (memberType == MemberType.Child)
            {
                var index = parent.Meta.GetChildIndex(obj.Meta.Name);
                parent.Children[index].Add(obj);
            }
            else
            {
                var index = parent.Meta.GetReferencedIndex(obj.Meta.Name);
                parent.SetReferenced(obj, index);
            }

            return CreateAncestors(parent);
        }

        /// <summary>
        /// Advances to the next start element. Passing the end tag of the stack top's child
        /// collection element pops that object. Returns false only when the reader is at EOF
        /// although the last Read succeeded. In every other case it returns true, including when
        /// input ran out, which is why the caller rechecks EOF.
        /// </summary>
        private bool MoveToStartOfElement(Stack<XmlDataObject> objectStack, XmlReader reader)
        {
            var result = false;
            while (!reader.EOF)
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    break;
                }

                if (reader.NodeType == XmlNodeType.EndElement)
                {
                    if (objectStack.Count > 0 &&
                        objectStack.Peek().XmlMeta.XmlChildCollectionElement == GetQualifiedName(reader))
                    {
                        objectStack.Pop();
                    }

                    result = reader.Read();
                }
                else
                {
                    result = reader.Read();
                }

                if (!result) break;
            }

            return !reader.EOF || !result;
        }

        /// <summary>
        /// With an empty stack the element must be the root. Its meta is the top meta, or the first
        /// referenced meta of a polymorphic top wrapper, in which case a wrapper object is pushed
        /// first. A mismatch throws with line and position. Otherwise the element is looked up
        /// among the members of the stack top's meta, and null is returned for unknown names. The
        /// first node takes the source path's root name, so comparisons against SourcePath line up
        /// at the root.
        /// </summary>
        private ObjectPath GetMetaObject(Stack<XmlDataObject> objectStack, XmlQualifiedName elementName)
        {
            if (objectStack.Count == 0)
            {
                var meta = (XmlMetaObject)_TopMetaPath.Meta;
                if (meta.IsPolymorphicWrapper)
                {
                    var obj = new XmlDataObject(meta, Context);
                    objectStack.Push(obj);
                    meta = meta.Referenced[0];
                }
                if (elementName != meta.XmlElement)
                    throw BuildException(string.Format(Localizable.Messages.RootElementP0NotFoundInXMLInstanceDocument_InsteadFoundP1.Text, ((XmlMetaObject)_TopMetaPath.Meta).XmlElement, elementName));
                var path = new ObjectPath(meta);
                path[0].Name = SourcePath[0].Name;
                return path;
            }
            var parentPath = new ObjectPath(objectStack.Peek());
            var childMeta = ((XmlMetaObject)parentPath.Meta).GetXmlMemberObject(elementName);
            if (childMeta == null)
                return null;

            var childPath = new ObjectPath(parentPath, childMeta.Name);
            childPath.Validate(_TopMetaObject);
            childPath[0].Name = SourcePath[0].Name;
            return childPath;
        }

        private XmlDataReaderException BuildException(string message)
        {
            var exception = new XmlDataReaderException(string.Format(Localizable.Messages.LineP0P1P2.Text, LineNumber, LinePosition, message))
            {
                LineNumber = LineNumber,
                LinePosition = LinePosition,
            };

            return exception;
        }

        /// <summary>
        /// Chooses the meta, fills attributes and leaves the reader on the start element. With
        /// polymorphic subtypes, a type attribute selects the subtype by name; without one the base
        /// meta is used, and an unknown name throws ReaderException. Every attribute, type
        /// included, then goes through SetAttributeValue, which ignores names that are not elements
        /// of the meta.
        /// </summary>
        private XmlDataObject CreateObject(XmlReader reader, XmlMetaObject meta)
        {
            var subType = meta;
            if (meta.PolymorphicSubtypes.Count > 0)
            {
                //read the subType
                var attributes = ReadAttributes(reader);
                NameValue typeAttribute;
                if (attributes.TryGet("type", out typeAttribute) && !meta.PolymorphicSubtypes.TryGet(typeAttribute.Value, out subType))
                {
                    throw new ReaderException(string.Format(Localizable.Messages.XMLDataRefersToSubtypeP0WhichIsNotSpecifiedInLayoutSetting.Text, typeAttribute.Value));
                }
                var xmlObject1 = new XmlDataObject(subType, Context);
                foreach (var attribute in attributes)
                {
                    SetAttributeValue(xmlObject1, attribute.Name, attribute.Value);
                }
                return xmlObject1;
            }

            var xmlObject = new XmlDataObject(meta, Context);

            if (reader.HasAttributes)
                FillAttributes(reader, xmlObject);
            return xmlObject;
        }

        // For objects declared in the layout
        private XmlDataObject BuildObject(XmlReader xmlReader, XmlMetaObject meta, bool buildDescendents = true)
        {
            var obj = CreateObject(xmlReader, meta);

            // Without descendants, the reader stays on the start element for the caller to move
            // on.
            if (!buildDescendents)
                return obj;

            // An empty element has no content; Read moves past it so the caller sees the next
            // node.
            if (xmlReader.IsEmptyElement)
            {
                xmlReader.Read();
                return obj;
            }

            string innerXml = null;
            //When the layout holds an inner xml field, the child objects are read into the inner xml variable and parsed further.
            if (meta.Elements.Contains("$InnerXml") && meta.Parent != null && !IsJson)
            {
                // ReadInnerXml consumes the content and the end tag, so the main reader is already
                // past this element and children are parsed from the captured string instead. This
                // is not done for the top meta or for JSON.
                innerXml = xmlReader.ReadInnerXml();
                obj.SetValue("$InnerXml", innerXml);
                if (string.IsNullOrEmpty(innerXml))
                    return obj;
            }

            XmlReader reader;
            XmlReader fragmentReader = null;
            if (string.IsNullOrEmpty(innerXml))
            {
                reader = xmlReader;
            }
            else
            {
                var stringReader = new StringReader(innerXml);
                // The fragment settings accept several top-level elements, because inner XML has
                // no single enclosing element.
                fragmentReader = reader = XmlReader.Create(stringReader, FragmentSettings);
            }

            try
            {
                // Process all child elements
                reader.MoveToContent();
                // Each pass stops on the next child element. The loop ends at this object's end
                // tag or when the reader leaves the starting depth.
                while (MoveToNextChildElement2(reader, meta.XmlElement, obj))
                {
                    // An empty child without attributes carries no value and is stepped over, so
                    // that element keeps whatever the new object started with.
                    if (reader.IsEmptyElement && !reader.HasAttributes)
                    {
                        reader.Read();
                        continue;
                    }
                    // Dispatch order: first a simple element value, then a child collection by its
                    // element name, then a referenced member. Anything else is skipped along with
                    // its subtree.
                    var index = GetElementIndex(obj, reader);
                    if (index >= 0)
                        FillElementValue(reader, obj, index);
                    else
                    {
                        var childIndex = obj.XmlMeta.GetChildIndexForCollectionName(GetQualifiedName(reader));
                        if (childIndex >= 0)
                            BuildCollection(reader, obj, childIndex);
                        else if (obj.XmlMeta.GetXmlMemberType(GetQualifiedName(reader)) == MemberType.Referenced)
                            BuildReferenced(reader, obj, obj.XmlMeta.GetXmlMemberObject(GetQualifiedName(reader))); //referenced single member or member of a referenced collection
                        else
                            reader.Skip();
                    }
                }
            }
            finally
            {
                // Only the fragment reader is closed here; the main reader stays open for the
                // caller.
                fragmentReader?.Close();
            }

            return obj;
        }

        /// <summary>
        /// Finds the member by qualified name. Only element members give an index into Elements;
        /// children and referenced members give -1.
        /// </summary>
        private int GetElementIndex(XmlDataObject obj, XmlReader reader)
        {
            var index = -1;

            // try to find the element in the object's meta by qualified name
            var qName = GetQualifiedName(reader);
            var member = obj.XmlMeta.XmlMembers.GetXmlMember(qName);
            if (member == null)
                index = -1;
            else
            {
                if (member.Meta is XmlMetaElement element)
                    index = obj.XmlMeta.Elements.IndexOf(element);
            }
            return index;
        }

        /// <summary>
        /// Child, referenced and XML attribute members count; ReadNextRecord uses this to stop on
        /// an ancestor's members.
        /// </summary>
        private bool IsMember(XmlMetaObject meta, XmlQualifiedName qName)
        {
            var memberType = meta.GetXmlMemberType(qName);
            return memberType == MemberType.Child || memberType == MemberType.Referenced || memberType == MemberType.XmlAttribute;
        }

        public string GetObjectName(XmlQualifiedName name)
        {
            return _NamespaceHelper.GetPrefixedQualifiedName(name);
        }

        /// <summary>
        /// Used for ancestors: on a start element named elementName it steps in, then returns true
        /// at the next member element. It returns false at the end tag named elementName, when the
        /// depth drops below the starting depth, or at end of input. Text nodes are stored raw into
        /// a Text element when the meta has one.
        /// </summary>
        private bool MoveToNextChildElement(XmlReader reader, XmlQualifiedName elementName, XmlDataObject obj)
        {
            // Necessary to be able to process the end of an element
            var depth = reader.Depth;
            if (GetQualifiedName(reader) == elementName && reader.NodeType == XmlNodeType.Element)
                reader.Read();

            do
            {
                if (reader.Depth < depth)
                    return false;

                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        return IsMember(obj.XmlMeta, GetQualifiedName(reader));

                    case XmlNodeType.Text:
                        if (obj.XmlMeta.GetElementIndex("Text") >= 0)
                            obj.SetValue("Text", reader.Value);
                        break;

                    case XmlNodeType.EndElement:
                        // If we reached the end of element, we're done
                        if (elementName == GetQualifiedName(reader))
                            return false;
                        break;
                }

            } while (reader.Read());

            return false;
        }
        /// <summary>
        /// Variant used by BuildObject that returns true at any element and lets the caller decide.
        /// Found at the start of a call, the end tag named elementName is consumed and false is
        /// returned. Found later in the loop, that end tag is left in place, which BuildCollection
        /// checks for. ReadContentAsString joins adjacent text and leaves the reader on the next
        /// node, so skipRead keeps one extra Read from passing over that node.
        /// </summary>
        private bool MoveToNextChildElement2(XmlReader reader, XmlQualifiedName elementName, XmlDataObject obj)
        {
            // Necessary to be able to process the end of an element
            var depth = reader.Depth;
            if (GetQualifiedName(reader) == elementName)
            {
                if (reader.NodeType == XmlNodeType.Element)
                    reader.Read();
                else if (reader.NodeType == XmlNodeType.EndElement)
                {
                    reader.Read();
                    return false;
                }
            }
            bool skipRead;
            do
            {
                skipRead = false;
                if (reader.Depth < depth)
                    return false;

                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        return true;

                    case XmlNodeType.Text:
                        if (obj.XmlMeta.GetElementIndex("Text") >= 0)
                        {
                            obj.SetValue("Text", reader.ReadContentAsString());
                            reader.MoveToContent();
                            skipRead = true;
                        }
                        break;

                    case XmlNodeType.EndElement:
                        // If we reached the end of element, we're done
                        if (elementName == GetQualifiedName(reader))
                            return false;
                        break;
                }

            } while (skipRead || reader.Read());

            return false;
        }
        /// <summary>
        /// Builds the referenced object with descendants, using the slot found by name. It is then
        /// stored at the index of the built object's own meta name, which is the subtype's name
        /// when CreateObject picked a subtype.
        /// </summary>
        private void BuildReferenced(XmlReader reader, XmlDataObject obj, XmlMetaObject referencedMeta)
        {
            var referencedIndex = obj.XmlMeta.GetReferencedIndex(referencedMeta.Name);
            var referenced = BuildObject(reader, obj.XmlMeta.Referenced[referencedIndex]);
            if (referenced != null)
            {
                var index = obj.XmlMeta.GetReferencedIndex(referenced.XmlMeta.Name);
                obj.SetReferenced(referenced, index);
            }
        }

        /// <summary>
        /// For simple content, ReadString leaves the reader on the element's end tag; the final
        /// Read moves past it, so MoveToNextChildElement2 starts on the next node.
        /// </summary>
        private void FillElementValue(XmlReader reader, XmlDataObject obj, int elementIndex)
        {
            var value = ChangeType(obj, elementIndex, reader.ReadString(), obj.XmlMeta.Elements[elementIndex].Type);
            obj.SetValue(elementIndex, value);
            reader.Read();
        }

        /// <summary>
        /// Reads consecutive children named by the child meta's element and appends each to the
        /// collection of its actual meta, so polymorphic subtypes land in their own collection.
        /// After each child, the loop stops at the parent's end tag and leaves it for the caller.
        /// It reads past the child's end tag and continues, and moves to content on a comment. On
        /// other non-element nodes it jumps to the next sibling with the child's name. A different
        /// element ends the loop through the name check.
        /// </summary>
        private void BuildCollection(XmlReader reader, XmlDataObject obj, int childIndex)
        {
            var childMeta = obj.XmlMeta.Children[childIndex];

            //to build this collection, first we skip any collection elements
            //then we read in the first child object
            var readChildren = true;
            while (readChildren)
            {
                if (GetQualifiedName(reader) != childMeta.XmlElement)
                    break;

                var child = BuildObject(reader, childMeta);
                if (child != null)
                {
                    var childCollectionIndex = obj.XmlMeta.GetChildIndex(child.XmlMeta.Name);
                    obj.Children[childCollectionIndex].Add(child);
                    if (GetQualifiedName(reader) == obj.XmlMeta.XmlElement && reader.NodeType == XmlNodeType.EndElement)
                        readChildren = false;
                    else if (GetQualifiedName(reader) == childMeta.XmlElement && reader.NodeType == XmlNodeType.EndElement)
                        readChildren = reader.Read();
                    else if (reader.NodeType == XmlNodeType.Comment)
                    {
                        reader.MoveToContent();
                        readChildren = true;
                    }
                    else if (reader.NodeType != XmlNodeType.Element)
                        readChildren = reader.ReadToNextSibling(childMeta.XmlElement.Name, childMeta.XmlElement.Namespace);
                }
            }
        }

        /// <summary>
        /// Attributes are taken by local name only. MoveToElement returns the reader to the
        /// element, which later steps such as the IsEmptyElement check need.
        /// </summary>
        private void FillAttributes(XmlReader reader, XmlDataObject obj)
        {
            if (!reader.HasAttributes) return;

            // position at the first attribute
            if (!reader.MoveToFirstAttribute()) return;

            do
            {
                SetAttributeValue(obj, reader.LocalName, reader.Value);
            } while (reader.MoveToNextAttribute());

            reader.MoveToElement();
        }

        /// <summary>
        /// Same walk as FillAttributes, but the pairs are collected so the type attribute can be
        /// read before the object is created.
        /// </summary>
        private NamedObjectList<NameValue> ReadAttributes(XmlReader reader)
        {
            var attributes = new NamedObjectList<NameValue>();

            if (!reader.HasAttributes) return attributes;

            // position at the first attribute
            if (!reader.MoveToFirstAttribute()) return attributes;

            do
            {
                attributes.Add(new NameValue
                {
                    Name = reader.LocalName,
                    Value = reader.Value
                });
            } while (reader.MoveToNextAttribute());

            reader.MoveToElement();

            return attributes;
        }

        /// <summary>
        /// Null or empty values, and names that are not elements of the meta, are ignored.
        /// </summary>
        private void SetAttributeValue(XmlDataObject obj, string name, string value)
        {
            if (string.IsNullOrEmpty(value))
                return;

            var attIndex = obj.XmlMeta.Elements.IndexOf(name);
            if (attIndex < 0) // not found (however should not happen when schema validated!)
                return;

            var attValue = ChangeType(obj, attIndex, value, obj.XmlMeta.Elements[attIndex].Type);
            obj.SetValue(attIndex, attValue);
        }

        /// <summary>
        /// Null or empty strings are returned unconverted. Conversion uses the invariant culture,
        /// so "1.5" becomes 1.5 for a double whatever the thread culture. On failure the message is
        /// logged on the top object with ProcessingStep.Reading and null is returned, so reading
        /// goes on.
        /// </summary>
        private object ChangeType(XmlDataObject obj, int elementIndex, string value, Type type)
        {
            try
            {
                return string.IsNullOrEmpty(value) ? value : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                var topObject = (XmlDataObject)obj.TopObject;
                var elementName = obj.XmlMeta.Elements[elementIndex].Name;
                var message = $"{obj.XmlMeta.Name}.{elementName}: Cannot convert value <{value}> to <{obj.XmlMeta.Elements[elementIndex].DataType}>. {ex.Message}";

                var logMessageInfo = new
                    LogMessageInfo(elementIndex, elementName, message, ProcessingStep.Reading)
                {
                    Value = value,
                    ErrorInfo = new ErrorInfo(ex) { Message = message }
                };

                topObject.Messages.Add(logMessageInfo);
                return null;
            }
        }
    }
}
