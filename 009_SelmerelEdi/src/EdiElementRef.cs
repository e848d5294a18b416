/*
 * A reference from a segment or composite to a dictionary element, bound by DictionaryItemName and
 * resolved into Element. It carries per-use settings such as the required flag, read and write
 * access and occurrence limits, and falls back to the element for description, data type and
 * system type. For repeating references it lazily builds one EdiMultiInstanceElement wrapper and
 * keeps that wrapper's Value node pointing at the same element.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Edi
{
	[Serializable]
	public class EdiElementRef : EdiBase, IMetaElementWithReadWrite, IMultipleInstanceElement, IRefNode
	{
		[NonSerialized]
		private EdiMultiInstanceElement _MultiInstanceMeta;

		[XmlAttribute]
		public string Position;

		public EdiElementRef()
		{
		}

		public EdiElementRef(TextReader reader)
		{
		}

		public bool HasCollections { get; set; }

		public string DictionaryItemName { get; set; }

		[XmlAttribute]
		public bool IsRequired { get; set; }

		public EdiElementRef(EdiElement element, string name, bool isRequired = false)
		{
			Name = name;
			DictionaryItemName = element.Name;
			Element = element;

			ID = element.Name;
			IsRequired = isRequired;
		}


		[XmlIgnore]
		public EdiElement Element
		{
			get => _element;
			set
			{
				_element = value;
				// Keeps an already built multi-instance wrapper in sync when the element is
				// re-resolved or cleared.
				_MultiInstanceMeta?.SetElement(value);
			}
		}

		[XmlAttribute]
		public override string Description
		{
			get => base.Description ?? Element?.Description;

			set => base.Description = value;
		}

		[XmlIgnore]
		public object MinValueConverted { get; set; }

		[XmlIgnore]
		public object MaxValueConverted { get; set; }

		/// <summary>
		/// An unresolved reference reports String as its data type and null as its system type.
		/// </summary>
		public DataType DataType => Element?.DataType ?? DataType.String;

		[XmlIgnore]
		public Type Type => Element?.Type;


		[NonSerialized]
		private EdiElement _element;

		private bool _CanRead = true;

		private bool _CanWrite = true;

		[XmlIgnore]
		public bool CanRead
		{
			get => _CanRead;
			set => _CanRead = value;
		}

		[XmlIgnore]
		public bool CanWrite
		{
			get => _CanWrite;
			set => _CanWrite = value;
		}

		[XmlIgnore]
		public IMetaObject MultiInstanceMeta
		{
			get
			{
				// Only collection references get a wrapper; it is built on first access and
				// reused, so it copies this reference's settings as they were at that time.
				if (!IsCollection)
				{
					return null;
				}

				if (_MultiInstanceMeta != null)
				{
					return _MultiInstanceMeta;
				}

				_MultiInstanceMeta = new EdiMultiInstanceElement(this);
				return _MultiInstanceMeta;
			}
		}

		public override void Serialize(TextWriter writer, int level)
		{
			var sb = new StringBuilder();
			var values = new List<object>
			{
				"E",
				Name,
				DictionaryItemName,
				IsRequired ? 1 : 0,
				MinOccurs,
				MaxOccurs
			};

			sb.Append(values.ToDelimitedString("|"));
			writer.WriteLine(sb.ToString());
		}

		[XmlIgnore]
		public EdiBase DictionaryItem
		{
			get => Element;
			set => Element = (EdiElement)value;
		}
	}
}
