/*
 * Writes an empty XML skeleton from the input's meta definition rather than from its data. Every
 * element, referenced meta and child meta becomes an element with no text and no attributes, so
 * fields that are attributes in the data writer appear here as elements. The entry path matches
 * XmlDataWriter: a "Body"-ending top meta is replaced by its first referenced meta, the meta must
 * be named "root", and then either the root's first element is written or its first referenced
 * meta is walked. Only StartWriter overrides the base; the private methods form a separate walk
 * over IMetaObject.
 */
using System.Collections.Generic;
using System.IO;
using Selmerel.Core;

namespace Selmerel.DataTransfer.REST
{
	public class XmlDataWriterWithInputMeta : XmlDataWriter
	{
		private readonly IMetaObject _inputMeta;
		public XmlDataWriterWithInputMeta(IDataObject dataObject, List<XmlNodeInformation> attributes, StringWriter writer) 
			: base(dataObject, attributes, writer)
		{
			// The meta is captured once here, and StartWriter reads it instead of the base's data
			// object.
			_inputMeta = dataObject.Meta;
		}

		private void WriteRootWithoutReferencedAndChildren(IMetaObject currentMeta)
		{
			var rootElement = currentMeta.GetElementAt(0);
			TryWriteStartElement(rootElement.Name);

			_xmlWriter.WriteEndElement();
		}

		private void TryWriteStartElement(string elementName)
		{
			var node = _nodes.Find(node => node.NodeName == elementName);

			if(node == null) 
			{ 
				_xmlWriter.WriteStartElement(elementName);
			}
			else
			{
				string nameSpaceValue = (node.NamespaceValue == string.Empty) ? null : node.NamespaceValue;
				_xmlWriter.WriteStartElement(node.Prefix, node.NodeName, nameSpaceValue);
			}
		}

		private void WriteMetaElement(IMetaObject currentMeta, int index)
		{
			var currentObject = currentMeta.GetElementAt(index);
			_currentIndex++;

			var currentTagName = currentObject.Name;

			TryWriteStartElement(currentTagName);

			// Closing right after the start tag gives an empty element such as <Id />, since meta
			// elements carry no values.
			_xmlWriter.WriteEndElement();

		}

		private void WriteElementsIfExist(IMetaObject currentMeta)
		{
			for (var i = 0; i < currentMeta.Elements.Count; i++)
			{
				WriteMetaElement(currentMeta, i);
			}
		}

		private void IterateOnReference(IMetaObject currentMeta)
		{
			for (var i = 0; i < currentMeta.Referenced.Count; i++)
			{
				_currentIndex++;
				var iCurrentMeta = currentMeta.GetReferencedAt(i);
				WriteWholeMeta(iCurrentMeta);
			}
		}

		private void IterateOnChildren(IMetaObject currentMeta)
		{
			var initialIndex = _currentIndex;

			for (var i = 0; i < currentMeta.Children.Count; i++)
			{
				_currentIndex = initialIndex;

				WriteForEachChildren(currentMeta, i);
			}
		}

		private void WriteForEachChildren(IMetaObject currentMeta, int index)
		{
			// Each child meta is written once, not once per data row, because only the meta is
			// walked.
			var child = currentMeta.GetChildAt(index);
			WriteWholeMeta(child);
		}

		private void WriteWholeMeta(IMetaObject currentMeta)
		{
			TryWriteStartElement(currentMeta.Name);

			WriteElementsIfExist(currentMeta);
			IterateOnReference(currentMeta);
			IterateOnChildren(currentMeta);

			_xmlWriter.WriteEndElement();
		}

		private void IdentifyWriterConditions(IMetaObject currentMeta)
		{
			if (currentMeta.Referenced.Count == 0 && currentMeta.Elements.Count > 0)
			{
				WriteRootWithoutReferencedAndChildren(currentMeta);
			}

			if (currentMeta.Referenced.Count > 0)
			{
				WriteWholeMeta(currentMeta.GetReferencedAt(0));
			}
		}

		private void StartWriter(IMetaObject currentMeta)
		{
			if (currentMeta.Name == "root")
			{
				IdentifyWriterConditions(currentMeta);
			}
		}

		public override void StartWriter()
		{
			//check if the start of the xml is a "Body" element, with or without a prefix
			if (_inputMeta.Name != null && _inputMeta.Name.EndsWith("Body", System.StringComparison.Ordinal))
			{
				StartWriter(_inputMeta.GetReferencedAt(0));
			}
			else
			{
				StartWriter(_inputMeta);
			}
		}

	}
}
