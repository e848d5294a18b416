/*
 * Infers a schema tree of Element objects from a sample XML or JSON document by reading it once
 * through an XmlReader. The public BuildElement overloads open the input, locate the root start
 * tag and hand off to the private recursive BuildElement. That method reads attributes, merges
 * repeated children by name and feeds text into each node's type builder, using
 * MoveToNextChildElement to step between children. All of these share one reader position, so each
 * call must leave the reader where the next step expects it. When IsJson is set, ProcessJson then
 * removes the type attributes the JSON reader adds and settles leaf data types, and failures are
 * wrapped in TransferException.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Xml;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
    internal class ElementBuilder
    {
        /// <summary>
        /// Attribute name the JSON-to-XML reader uses to mark each value's JSON kind; it is read on
        /// leaves and removed from containers.
        /// </summary>
        private const string STR_Type = "type";

        public ElementBuilder()
        {
        }

        /// <summary>
        /// Used only when reading JSON, through Encoding.GetEncoding; the XML path lets XmlReader
        /// detect the encoding itself.
        /// </summary>
        public string EncodingName = Encoding.UTF8.WebName;

        public bool IsJson { get; set; }

        public Element BuildElement(XmlReader reader)
        {
            try
            {
                // MoveToContent skips the declaration and whitespace, and the loop below covers
                // any other node it may stop on, so the root is built from the first start tag.
                reader.MoveToContent(); //Search for first element open tag

                while (!reader.EOF && reader.NodeType != XmlNodeType.Element)
                {
                    reader.Read(); //Continue searching for element open tag
                }

                // The root is never passed to IncrementMinMaxOccurs; only children get occurrence
                // counts.
                Element element = new Element(reader.LocalName, reader.Prefix, reader.NamespaceURI);
                BuildElement(reader, element);
                // JSON processing runs only after the whole tree is built, because leaf types
                // depend on every sample value having been fed first.
                if (IsJson)
                    ProcessJson(element);
                return element;
            }
            catch (Exception ex)
            {
                // Every failure here, including one from ProcessJson, becomes a TransferException;
                // the file-path overload relies on this type to avoid wrapping twice.
                string message = string.Format(Localizable.Messages.ErrorReadingXMLFromReader_P0.Text, ex.Message);
                throw new TransferException(message, ex);
            }
        }

        //Used for handling json types because of the way json is serialized into xml.
        void ProcessJson(Element element)
        {
            // A node without children is a JSON leaf; an object or array only loses its type
            // attribute and passes the walk down, so a container never keeps that attribute.
            if (element.Children.Count == 0)
            {
                ProcessJsonElement(element);
            }
            else
            {
                if (element.Attributes.Contains(STR_Type))
                    element.Attributes.Remove(STR_Type);

                foreach (Element child in element.Children)
                    ProcessJson(child);
            }
        }

        private void ProcessJsonElement(Element element)
        {
            SchemaAttribute typeAttribute = element.Attributes.Contains(STR_Type) ? element.Attributes[STR_Type] : null;

            if (typeAttribute?.LastValue != null)
                element.DataType = GetJsonDataType(typeAttribute.LastValue);

            //Build the datatype from all the sample values.
            element.DataType = element.TypeBuilder.DataType;
            // Leaves end with no attributes at all: Clear drops the type marker and any other
            // attribute the leaf carried.
            element.Attributes.Clear();
        }

        private DataType GetJsonDataType(string jsonName)
        {
            // Only "number" and "boolean" are mapped; "string", "null" and any other kind fall to
            // String.
            return jsonName switch
            {
                "number" => DataType.Real,
                "boolean" => DataType.Boolean,
                _ => DataType.String, //We use string always for null since we make use of the sample values for building
                //the datatype. Samples with null values while others have valid values will throw exceptions.
            };
        }

        public Element BuildElement(string xmlFilePath, IFileContext context = null)
        {
            try
            {
                // The stream and the reader are both disposed when the read finishes or throws.
                using (var stream = CPFileStream.CreateRead(xmlFilePath, context))
                {
                    using (XmlReader reader = CreateReader(stream))
                    {
                        return BuildElement(reader);
                    }
                }
            }
            catch (TransferException)
            {
                // A TransferException from the reader overload already carries its message, so it
                // passes through unchanged; anything else, such as the file failing to open, is
                // wrapped with the path.
                throw;
            }
            catch (Exception ex)
            {
                var message = string.Format(Localizable.Messages.ErrorReadingXMLFileP0_P1.Text, xmlFilePath, ex.Message);
                throw new TransferException(message, ex);
            }
        }

        private XmlReader CreateReader(Stream stream)
        {
            if (IsJson)
            {
                // MaxStringContentLength is raised to int.MaxValue so long JSON string values are
                // not rejected by the default reader quota.
                return JsonReaderWriterFactory.CreateJsonReader(stream, Encoding.GetEncoding(EncodingName),
                    new XmlDictionaryReaderQuotas { MaxStringContentLength = int.MaxValue }, null);
            }
            // Whitespace is dropped by these settings, so MoveToNextChildElement only meets
            // elements, text and end tags.
            return XmlReader.Create(stream, GetSettings());
        }

        /// <summary>
        /// Fills element from the subtree at the current start tag. depth is that tag's depth:
        /// child content lies deeper, and an end tag at exactly this depth is the element's own
        /// end.
        /// </summary>
        void BuildElement(XmlReader reader, Element element)
        {
            int depth = reader.Depth;
            ReadAttributes(reader, element);

            // A self-closing tag has no content and no end tag, so a single Read steps past it and
            // the method returns.
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }
            else if (reader.NodeType == XmlNodeType.Element)
            {
                element.UpdateDataType(reader.Value);
            }

            while (!reader.EOF)
            {
                // A child start tag already under the reader is taken as is, so a sibling that
                // shares this element's name is not stepped over.
                if (!(reader.NodeType == XmlNodeType.Element && reader.Depth > depth)
                    && !MoveToNextChildElement(element, reader, element.Name)) break;

                // Repeated tags with the same qualified name merge into one Element. For
                // <r><i>1</i><i>2.5</i></r>, a single i child widens from Integer to Real, its
                // per-instance count reaches 2, and its MaxOccurs becomes 2 when r finishes.
                if (element.Children.Contains(reader.Name))
                {
                    var child = element.Children[reader.Name];
                    BuildElement(reader, child);
                    child.IncrementMinMaxOccurs();
                }
                else
                {
                    // The lookup above uses reader.Name, the prefixed form, which matches the Name
                    // the Element constructor builds from prefix and local name.
                    var child = new Element(reader.LocalName, reader.Prefix, reader.NamespaceURI);
                    BuildElement(reader, child);
                    element.Children.Add(child);
                    child.IncrementMinMaxOccurs();
                }

                // The child's end tag is stepped past, so it is never taken as this element's end.
                if (reader.NodeType == XmlNodeType.EndElement && reader.Depth > depth)
                    reader.Read();

                // This element's own end tag stops the loop with the reader still on it; the
                // caller then steps past it as a child end tag.
                if (reader.NodeType == XmlNodeType.EndElement && reader.Depth == depth)
                {
                    break;
                }
            }

            // Folds this instance's per-child counts into the running MaxOccurs and clears them
            // for the next instance. For example, a child seen 3 times here raises MaxOccurs from
            // 1 to 3.
            foreach (Element child in element.Children)
            {
                child.ResetObjectOccurs();
            }
        }

        /// <summary>
        /// Returns true on the next child start tag, or false at this element's end tag or end of
        /// input. Text met on the way is sampled, so &lt;a&gt;x&lt;b/&gt;y&lt;/a&gt; feeds both x
        /// and y into a's type and sets HasText.
        /// </summary>
        bool MoveToNextChildElement(Element element, XmlReader reader, string elementName)
        {
            // Only the element's own start tag is stepped off first; on any other node the loop
            // examines the current node before reading, so nothing is skipped.
            if (reader.Name == elementName && reader.NodeType == XmlNodeType.Element)
            {
                reader.Read();
            }

            do
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        return true;
                    case XmlNodeType.Text:
                        element.UpdateDataType(reader.Value);
                        element.HasText = true;
                        break;
                    case XmlNodeType.EndElement:
                        // End tags are matched by name only; an end tag with another name is
                        // passed over.
                        if (elementName == reader.Name) return false;
                        break;
                }
            } while (reader.Read());

            return false;
        }

        XmlReaderSettings GetSettings()
        {
            return new XmlReaderSettings
            {
                CheckCharacters = false,
                ValidationType = ValidationType.None,
                IgnoreWhitespace = true,
                CloseInput = true,
                DtdProcessing = DtdProcessing.Ignore
            };
        }

        static void ReadAttributes(XmlReader reader, Element element)
        {
            var hasAttributes = reader.MoveToFirstAttribute();
            if (!hasAttributes) return;

            do
            {
                // continue inside do-while jumps to the while test, so skipping a namespace or xsi
                // attribute still advances to the next one.
                if (reader.Name.StartsWith("xmlns") || reader.Name.StartsWith("xsi:"))
                    continue;

                // The check, the lookup and the add all use LocalName.
                if (!element.Attributes.Contains(reader.LocalName))
                {
                    // On later instances an existing attribute only gains another sample, so
                    // values "1" then "x" leave it typed String.
                    element.Attributes.Add(new SchemaAttribute(reader.LocalName, reader.Value));
                }
                else
                {
                    element.Attributes[reader.LocalName].UpdateDataType(reader.Value);
                }
            } while (reader.MoveToNextAttribute());

            // Returning to the element node is required, because the caller's IsEmptyElement and
            // NodeType checks would otherwise refer to an attribute.
            reader.MoveToElement();
        }
    }
}
