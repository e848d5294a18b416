/*
 * Writes an IDataObject tree as XML into a StringWriter, using XmlNodeInformation entries, looked
 * up by element name, for prefixes, namespaces and which fields become attributes. StartWriter
 * skips a top object whose name is or ends with "Body" by taking its first referenced object.
 * Nothing is written unless that object is named "root". From the root, either one element is
 * written from its first field, or its first referenced object is written recursively: start tag,
 * attributes, field elements, referenced objects, then every object in each child collection.
 * Dispose must run before the output is read.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using System.IO;
using System.Xml;
using Selmerel.Core;

namespace Selmerel.DataTransfer.REST
{
	public class XmlDataWriter : IDisposable
	{
		protected readonly IDataObject _dataObject;
		protected readonly XmlWriter _xmlWriter;
		protected readonly List<XmlNodeInformation> _nodes;
		protected int _currentIndex;

		public XmlDataWriter(IDataObject dataObject, List<XmlNodeInformation> attributes, StringWriter writer)
		{
			_dataObject = dataObject;
			_nodes = attributes;
			_xmlWriter = new XmlTextWriter(writer);
		}

		private XmlNodeInformation GetNode(string nodeName) 
			=> _nodes.Find(n => n.NodeName == nodeName);

		private bool NodeExists(string nodeName)
			=> GetNode(nodeName) != null;

		protected bool DoAttributeExist(string name) 
			=> _nodes.Count > 0 && _nodes[0].NodeName.Equals(name, StringComparison.CurrentCulture);

		private void WriteAttributes(IDataObject currentObject)
		{
			if (_nodes.Count == 0)
			{
				return;
			}

			List<string> attributes = GetNode(currentObject.Meta.Name)?.Attributes;

			foreach (var currentAttribute in attributes)
			{
				string value = currentObject.GetValue(currentAttribute)?.ToString();
				WriteAttributeString(currentAttribute, value);
			}
		}

		protected virtual void WriteAttributeString(string currentAttribute, string value)
		{
			// A null value still produces the attribute, with an empty string as its value.
			if (value == null)
			{
				value = string.Empty;
			}

			_xmlWriter.WriteAttributeString(currentAttribute, value);
		}

		private void WriteMetaElement(IDataObject currentObject, int index)
		{
			string currentTagName = currentObject.Meta.GetElementAt(index).Name;
			// Fields listed as attributes of the object's node are skipped here because
			// they are written as attributes instead.
			bool isAnAttribute = GetNode(currentObject.Meta.Name)?.Attributes.Contains(currentTagName) ?? false;

			if (isAnAttribute)
			{
				return;
			}

			var value = currentObject.GetValue(currentTagName)?.ToString();

			StartElementWriting(currentTagName, value);
		}

		protected virtual void StartElementWriting(string currentTagName, string value)
		{
			WriteStartElement(currentTagName);
			_xmlWriter.WriteValue(value);
			_xmlWriter.WriteEndElement();
		}

		private void WriteElementsIfExist(IDataObject currentObject)
		{
			if (NodeExists(currentObject.Meta.Name))
			{
				WriteAttributes(currentObject);
			}

			for (var i = 0; i < currentObject.Meta.Elements.Count; i++)
			{
				WriteMetaElement(currentObject, i);
			}
		}

		private void IterateOnReference(IDataObject currentObject)
		{
			for (var i = 0; i < currentObject.Meta.Referenced.Count; i++)
			{
				_currentIndex++;
				var iCurrentObject = currentObject.GetReferenced(i);

				WriteWholeMeta(iCurrentObject);
			}
		}

		private void IterateOnChildren(IDataObject currentObject)
		{
			var initialIndex = _currentIndex;

			for (var i = 0; i < currentObject.Meta.Children.Count; i++)
			{
				_currentIndex = initialIndex;

				WriteForEachChildren(currentObject, i);
			}
		}

		private void WriteForEachChildren(IDataObject currentObject, int i)
		{
			foreach (IDataObject child in currentObject.GetChild(i))
			{
				WriteWholeMeta(child);
			}
		}

		protected void WriteStartElement(string name)
		{
			var node = GetNode(name);

			if ( node != null) 
			{ 
				var prefix = node.Prefix;
				var namespaceName = node.NamespaceValue;

				// An empty NamespaceValue is passed as null, so no namespace URI is supplied for
				// this element.
				_xmlWriter.WriteStartElement(prefix, name, (namespaceName == string.Empty) ? null : namespaceName);
			}
			else
			{
				_xmlWriter.WriteStartElement(name);
				
			}
		}

		private void WriteWholeMeta(IDataObject currentObject)
		{
			// Example: an "Order" object with fields Id=5 and Name="Pen", whose node lists Id as
			// an attribute, is written as <Order Id="5"><Name>Pen</Name></Order>.
			WriteStartElement(currentObject.Meta.Name);

			WriteElementsIfExist(currentObject);
			IterateOnReference(currentObject);
			IterateOnChildren(currentObject);

			_xmlWriter.WriteEndElement();
		}

		public virtual void StartWriter()
		{
			//if the start of the xml is "Body"
			if (_dataObject.Meta.Name == "Body" || _dataObject.Meta.Name.EndsWith("Body"))
			{
				IDataObject dataObject = _dataObject.GetReferenced(0);
				StartWriter(dataObject);
			}
			else
			{
				StartWriter(_dataObject);
			}
		}

		private void WriteRootWithoutReferencedAndChildren(IDataObject currentObject)
		{
			IMetaElement rootElement = currentObject.Meta.GetElementAt(0);
			// This element is started without the prefix and namespace lookup that
			// WriteStartElement applies, and it carries only the first field's value.
			_xmlWriter.WriteStartElement(rootElement.Name);

			// Attributes are added only when the first node is named after this element and a node
			// exists for the object's meta name.
			if (DoAttributeExist(rootElement.Name) && NodeExists(currentObject.Meta.Name))
			{
				WriteAttributes(currentObject);
			}

			_xmlWriter.WriteValue(currentObject.GetValue(0));
			_xmlWriter.WriteEndElement();
		}

		private void IdentifyWriterConditions(IDataObject currentObject)
		{
			// The two conditions exclude each other, so at most one branch writes. A root with
			// neither fields nor references writes nothing, and only the first referenced object
			// is ever written.
			if (currentObject.Meta.Referenced.Count == 0 && currentObject.Meta.Elements.Count > 0)
			{
				WriteRootWithoutReferencedAndChildren(currentObject);
			}

			if (currentObject.Meta.Referenced.Count > 0)
			{
				WriteWholeMeta(currentObject.GetReferenced(0));
			}
		}

		private void StartWriter(IDataObject currentObject)
		{
			if (currentObject.Meta.Name == "root")
			{
				IdentifyWriterConditions(currentObject);
			}
		}

		public void Dispose()
		{
			// Flushing before disposal pushes any buffered XML into the StringWriter.
			_xmlWriter.Flush();
			_xmlWriter.Dispose();
		}
	}
}
