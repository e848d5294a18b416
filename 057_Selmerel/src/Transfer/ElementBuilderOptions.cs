using System;
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Transfer
{
	public class ElementBuilderOptions
	{
		public const string ChildArrayPrefix = "ArrayOf";

		/// <summary>
		/// Child collections are wrapped in an ArrayOf element unless this is turned off.
		/// </summary>
		public ElementBuilderOptions() => AddChildArrayElement = true;

		public string ObjectNode { get; set; }

		public string RootElement { get; set; }

		public string NamespaceUri { get; set; }

		public string NamespacePrefix { get; set; }

		public FieldToXmlConversion FieldToXmlConversion { get; set; }

		public bool AddChildArrayElement { get; set; }

        public bool IsJavascript { get; set; }
	}

	internal class BuildElementFromMetaObject
	{
		public Element Build(IMetaObject meta, ElementBuilderOptions options)
		{
			Element Element = BuildObject(meta, options);

			if (!string.IsNullOrEmpty(options.ObjectNode))
			{
				Element.Name = options.ObjectNode;
				Element.LocalName = options.ObjectNode;
			}

			if (string.IsNullOrEmpty(options.RootElement))
				return Element;

			Element root = new Element(options.RootElement, string.Empty, string.Empty);
			root.Children.Add(Element);
			return root;
		}

		/// <summary>
		/// Caches each object's element so cyclic or shared metadata is built once and recursion
		/// stops.
		/// </summary>
		private readonly Dictionary<IMetaObject, Element> _PriorElements = new Dictionary<IMetaObject, Element>();

		private Element BuildObject(IMetaObject meta, ElementBuilderOptions options)
		{
			if (_PriorElements.ContainsKey(meta))
				return _PriorElements[meta];

			Element Element = new Element(meta.Name, options.NamespacePrefix, options.NamespaceUri);
			// Stored before the children are built so a cycle back to this object returns the
			// element under construction.
			_PriorElements[meta] = Element;

			foreach (IMetaElement elem in meta.Elements)
			{
				if (options.FieldToXmlConversion == FieldToXmlConversion.ConvertFieldsToElements)
				{
					Element.Children.Add(BuildElement(elem, options));
				}
				else
				{
					Element.Attributes.Add(BuildAttribute(elem, options));
				}
			}

			foreach (IMetaObject child in meta.Children)
			{
				// Skipping the parent keeps the tree from nesting back up.
				if ((child == meta.Parent))
					continue;

				Element.Children.Add(BuildChild(child, options));
			}

			foreach (IMetaObject referenced in meta.Referenced)
			{
				if ((referenced == meta.Parent))
					continue;

				Element.Children.Add(BuildReferenced(referenced, options));
			}

			return Element;
		}

		private Element BuildReferenced(IMetaObject referenced, ElementBuilderOptions options)
		{
			Element e = BuildObject(referenced, options);
			e.MinOccurs = 0;
			e.MaxOccurs = 1;
			return e;
		}

		private Element BuildChild(IMetaObject child, ElementBuilderOptions options)
		{
			// A shared cached element has its occurs values changed for each use, the last caller
			// winning.
			Element e = BuildObject(child, options);
			e.MinOccurs = 0;
			// A MaxOccurs of 2 marks the child as repeating.
			e.MaxOccurs = 2;

			if (options.AddChildArrayElement)
			{
				Element wrapper = new Element()
				{
					Name = $"{ElementBuilderOptions.ChildArrayPrefix}{e.Name}",
					MinOccurs = 0,
					MaxOccurs = 1
				};
				wrapper.Children.Add(e);

				return wrapper;
			}

			return e;
		}

		private SchemaAttribute BuildAttribute(IMetaElement element, ElementBuilderOptions options)
		{
			var attr = new SchemaAttribute(element.Name, string.Empty)
			{
				DataType = element.DataType
			};
			return attr;
		}

		private Element BuildElement(IMetaElement element, ElementBuilderOptions options)
		{
			Element elem = new Element(element.Name, options.NamespacePrefix, options.NamespaceUri)
			{
				DataType = element.DataType
			};
			return elem;
		}
	}
}
