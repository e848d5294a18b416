/*
 * Builds the metadata for composite data elements: a reference node that borrows the node list and
 * description of the composite it resolves to, and a wrapper that turns a repeating element
 * reference into a one-node meta object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Edi
{
	[Serializable]
	public class EdiCompositeElementRef : EdiRefNodeMeta
	{
		[NonSerialized, XmlIgnore]
		public EdiCompositeElement CompositeElement;

		[XmlAttribute]
		public int Position;

		public EdiCompositeElementRef()
		{
		}

		public EdiCompositeElementRef(TextReader reader)
			: base(reader)
		{
		}

		/// <summary>
		/// Once the composite is resolved, its node list is used, so nodes added to the reference
		/// itself stay hidden until the link is cleared.
		/// </summary>
		[XmlIgnore]
		public override EdiNodeList Nodes => CompositeElement?.Nodes ?? base.Nodes;

		[XmlAttribute]
		public override string Description
		{
			get => base.Description ?? DictionaryItem?.Description;
			set => base.Description = value;
		}

		protected override string Prefix => "C";

		[XmlIgnore]
		public override EdiBase DictionaryItem
		{
			get => CompositeElement;
			set => CompositeElement = (EdiCompositeElement)value;
		}
	}

	public class EdiMultiInstanceElement : EdiNodeMeta
	{
		public EdiMultiInstanceElement(EdiElementRef elementRef)
		{
			MaxOccurs = elementRef.MaxOccurs;
			Description = elementRef.Description;
			Name = elementRef.Name;
			MinOccurs = elementRef.MinOccurs;
			MaxOccurs = elementRef.MaxOccurs;

			// The single child, named Value, points at the same dictionary element; SetElement
			// relies on it being Nodes[0].
			var baseElementRef = new EdiElementRef();
			baseElementRef.Name = "Value";
			baseElementRef.DictionaryItemName = elementRef.DictionaryItemName;
			baseElementRef.Element = elementRef.Element;
			Nodes.Add(baseElementRef);
		}

		internal void SetElement(EdiElement value)
		{
			((EdiElementRef)Nodes[0]).Element = value;
		}
	}

	[Serializable]
	public class EdiCompositeElement : EdiNodeMeta
	{
		[XmlIgnore]
		internal List<string[]> Lines;
	}
}
