/*
 * Reads SOAP XML once and records, in Nodes, one XmlNodeInformation per distinct element, holding
 * its attributes, prefix, depth and namespace declaration; Nodes stays empty until ParseNodes
 * runs. The start and end handlers share a stack of open names, the depth and the last closed
 * name. An element that opens with the same name as the one just closed is treated as a repeat,
 * and entries under it are reused instead of added.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using static Selmerel.Localization.Localizable;
using System.Text.RegularExpressions;
using System.Xml;

namespace Selmerel.DataTransfer.REST
{
	public class XmlParserForSOAP
	{
		private const string _XMLNAMESPACE = "xmlns";

		public string XmlMetaInformation { get; private set; } = string.Empty;

		readonly XmlReader _reader;
		private List<XmlNodeInformation> _nodes;

		readonly Stack<string> _nodesStack;
		bool _childrenEnabled;
		private int _depth;

		private string _lastPoppedNode = string.Empty;
		private string _childrenEnabledOn = string.Empty;

		public XmlParserForSOAP(string xmlText)
		{
			// DTD content is ignored and no resolver is set, so external resources are not
			// resolved.
			_reader = new XmlTextReader(new StringReader(xmlText))
			{
				DtdProcessing = DtdProcessing.Ignore,
				XmlResolver = null
			};
			Nodes = new List<XmlNodeInformation>();
			_nodesStack = new Stack<string>();
		}

		public List<XmlNodeInformation> Nodes 
		{ 
			get => _nodes;
			private set  => _nodes = value; 
		}

		private void AddAttribute(string attributeName, XmlNodeInformation newNode)
		{
			if (newNode.DoAttributeExist(attributeName) || newNode.DoNameSpaceExist(attributeName))
			{
				return;
			}

			// Any name containing xmlns, such as xmlns:soap, is kept as the namespace declaration
			// instead of an attribute.
			if (attributeName.Contains(_XMLNAMESPACE))
			{
				SetNameSpace(attributeName, newNode);
				return;
			}
			
			newNode.AddAttribute(attributeName);
		}

		private void SetNameSpace(string attributeName, XmlNodeInformation newNode)
		{
			newNode.SetNameSpaceAttributeName(attributeName);

			var namespaceValue = _reader.GetAttribute(attributeName) ?? string.Empty;
			newNode.SetNameSpaceValue(namespaceValue);
		}

		private void ReadAttributes(XmlNodeInformation newNode)
		{
			while (_reader.MoveToNextAttribute())
			{
				AddAttribute(_reader.Name, newNode);
			}
		}

		private XmlNodeInformation ExtractInformationByReader() 
			=> new (_reader.LocalName, _reader.AttributeCount, _reader.Prefix, _depth);

		private XmlNodeInformation GetNodeFromDepth() 
		{ 

				var path = _nodesStack.Count -1;
				// The entry must match both the current depth and the local name; if none does, an
				// invalid-XML exception is thrown.
				var found = _nodes.Skip(path).FirstOrDefault(node => node?.Depth == _depth && node.NodeName == _reader.LocalName);

			return found
				   ?? throw new System.Exception(Messages.InvalidXML.Text);
	
		}

		private XmlNodeInformation GetChildrenNode()
		{
			var info = _nodes[_nodesStack.Count - 1];  
			return info.NodeName == _reader.LocalName ? info : GetNodeFromDepth();

		}

		private (XmlNodeInformation, bool) GetChildrenInDepth()
		{
            var path = _nodesStack.Count - 2;
			XmlNodeInformation info = _nodes.Skip(path).FirstOrDefault(node => node?.NodeName == _reader.LocalName);
			
			return info != null
				? (info, false)
				: (ExtractInformationByReader(), true);
		}

		private void ProcessStartElement()
		{
			_depth++;

			string currentNodeName = _reader.LocalName;
			_nodesStack.Push(currentNodeName);

			// This is captured before ReadAttributes, because once the reader sits on an
			// attribute, IsEmptyElement reports false.
			bool isEmptyElement = _reader.IsEmptyElement;


            XmlNodeInformation newNode;

			// Example: in <Body><Item>a</Item><Item>b</Item></Body> the second Item opens right
			// after an Item closed, so the entry at index 1 is reused and its attributes merge,
			// leaving Nodes with only Body and Item.
			if(_lastPoppedNode.Equals(currentNodeName))
			{
				newNode = GetChildrenNode();
				_childrenEnabled = true;
				_childrenEnabledOn = currentNodeName;
			}
			else if (_childrenEnabled)
			{
				(newNode, var addNode) = GetChildrenInDepth();

				if (addNode)
				{
					_nodes.Add(newNode);
				}
			}
			else
            {
                newNode = ExtractInformationByReader();
				_nodes.Add(newNode);
			}

            ReadAttributes(newNode);

			// An empty element raises no EndElement, so depth and stack are undone here, and the
			// last closed name stays unchanged.
			if (isEmptyElement)
			{
				_depth--;
				_nodesStack.Pop();
			}
		}

		private void ProcessEndElement()
		{
			_depth--;

			if (_reader.LocalName == _childrenEnabledOn)
			{
				_childrenEnabled = false;
				_childrenEnabledOn = string.Empty;
			}

			_lastPoppedNode = _reader.LocalName;

			_nodesStack.Pop();
		}

		public void ParseNodes()
		{
			while (_reader.Read())
			{
				ParseNode();
			}
		}

		private void ParseNode()
		{

			switch (_reader.NodeType)
			{
				case XmlNodeType.Element:
					ProcessStartElement();
					break;
				case XmlNodeType.EndElement:
					ProcessEndElement();
					break;
				case XmlNodeType.XmlDeclaration:
					// A fixed declaration string is stored, whatever version or encoding the input
					// declares.
					XmlMetaInformation = "<?xml version='1.0'?>";
					break;
			}
		}
		
		public static string RemoveReferencesFromXML(string xml)
		{
			// Removes element prefixes after < and </, xmlns declarations with their quoted value,
			// and xsi:nil attributes, so that <soap:Body> becomes <Body>.
			const string pattern = @"(?<=<)[^/][a-zA-Z0-9-]*?:|(xmlns.+?[\""\']\S+[\""\'])|(?<=</)[a-zA-Z]+:|xsi:nil=""(true|false)""";
			var regex = new Regex(pattern);

			return regex.Replace(xml, string.Empty);
		}
	}
}
