/*
 * Serializable description of one XML element name: its local name, attribute names, prefix,
 * depth, and one namespace declaration's attribute name and value.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Selmerel.DataTransfer.REST
{
	[Serializable]
	public class XmlNodeInformation
	{
		[XmlElement]
		public string NodeName { get; set; }

		[XmlElement]
		public List<string> Attributes { get; set; }
		[XmlElement]
		public string Prefix { get; set; }
		[XmlElement]
		public int Depth { get; set; }
		[XmlElement]
		public string NameSpaceAttribute { get; set; }
		[XmlElement]
		public string NamespaceValue { get; set; }

		public void SetNameSpaceAttributeName(string value) 
			=> NameSpaceAttribute = value;

		public void SetNameSpaceValue(string value)
			=> NamespaceValue = value;

		public void AddAttribute(string attributeName) 
			=> Attributes.Add(attributeName);

		public bool DoAttributeExist(string attribute) 
			=> Attributes.Contains(attribute);

		public bool DoNameSpaceExist(string namespaceName) 
			=> NameSpaceAttribute.Equals(namespaceName);

		public XmlNodeInformation(string nodeName, int attributesCount, string namespacePrefix, int depth) 
		{
			NodeName = nodeName;
			// attributesCount only sets the list's initial capacity.
			Attributes = new List<string>(attributesCount);
			NameSpaceAttribute = string.Empty;
			NamespaceValue = string.Empty;
			Prefix = namespacePrefix;
			Depth = depth;
		}

		/// <summary>
		/// XmlSerializer needs a parameterless constructor to create instances. Instances built
		/// here leave Attributes and NameSpaceAttribute null until they are set, and AddAttribute,
		/// DoAttributeExist and DoNameSpaceExist dereference them.
		/// </summary>
		public XmlNodeInformation() { }
	}
}
