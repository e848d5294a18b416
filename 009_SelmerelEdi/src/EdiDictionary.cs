/*
 * Holds the EDI dictionary model: named lists of segments, composites, elements, messages, codes
 * and data types, plus display records for dialects, versions and items. Lookups by ID fall back
 * to lookup by name. EdiItemInfo turns an item into a display string and parses such a string back
 * into name, description and repository kind. EdiDictionary.PrepareToSave walks messages and
 * segments and detaches the resolved dictionary objects from reference nodes, so each keeps only
 * the name it was bound by.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Edi
{
	[Serializable]
	public class EdiSegmentList : NamedObjectList<EdiSegment>
	{
	}

	[Serializable]
	public class EdiCompositeElementList : NamedObjectList<EdiCompositeElement>
	{
		/// <summary>
		/// The composite whose ID is the given one, else the one of that name, else null.
		/// </summary>
		public EdiCompositeElement GetForID(string id)
		{
			// The ID scan runs first, so an item whose ID equals another item's name wins over
			// that item.
			return this.FirstOrDefault(item => item.ID == id) ?? GetValueOrDefault(id);
		}
	}

	[Serializable]
	public class EdiCodeList : NamedObjectList<EdiCode>
	{
	}

	[Serializable]
	[DebuggerDisplay("{GetType().Name} ID={ID}, Definition={Definition}")]
	public class EdiCode : INamed
	{
		[XmlAttribute("DES")]
		public string Definition;

		[XmlAttribute]
		public string ID;

		[XmlAttribute]
		public bool NotUsed { get; set; }

		[XmlAttribute]
		public string Comments { get; set; }

		/// <summary>
		/// Name aliases ID, so the named list keys codes by their ID.
		/// </summary>
		[XmlIgnore]
		public string Name
		{
			get => ID;
			set => ID = value;
		}
	}

	[Serializable]
	public class EdiDialectInfo : EdiNamed
	{
		public readonly List<string> Versions = new List<string>();
	}

	[Serializable]
	public class EdiVersionInfo : EdiNamed
	{
		public string MessageStartSegment { get; set; }

		public string MessageEndSesgment { get; set; }

		public readonly EdiItemInfoList CompositeElements = new EdiItemInfoList();
		public readonly EdiItemInfoList Elements = new EdiItemInfoList();
		public readonly EdiItemInfoList Messages = new EdiItemInfoList();
		public readonly EdiItemInfoList Segments = new EdiItemInfoList();
	}

	[Serializable]
	public class EdiItemInfoList : NamedObjectList<EdiItemInfo>
	{
	}

	[Serializable]
	[DebuggerDisplay("{GetType().Name} {ToString()}")]
	public class EdiItemInfo : EdiNamed
	{
		[XmlAttribute]
		public string ID;

		public EdiItemInfo()
		{
		}

		public EdiItemInfo(EdiItemInfo info)
			: base(info)
		{
			Description = info.Description;
			RepositoryType = info.RepositoryType;
			ID = info.ID;
			Version = info.Version;
		}

		[XmlAttribute]
		public string Version { get; set; }

		[XmlAttribute]
		public string Description { get; set; }

		[XmlAttribute]
		public EdiRepositoryType RepositoryType { get; set; }

		public string DisplayName => ToString();

		/// <summary>
		/// Example: ID ORD, Version 2, Description Order and a Custom repository give ORD[2] -
		/// Order (Custom); a blank version or an empty description drops its part.
		/// </summary>
		public override string ToString()
		{
			string displayName = ID;
			if (!string.IsNullOrWhiteSpace(Version))
			{
				displayName += "[" + Version + "]";
			}

			if (!string.IsNullOrEmpty(Description))
			{
				displayName += " - " + Description;
			}

			if (RepositoryType == EdiRepositoryType.Custom)
			{
				displayName += " (Custom)";
			}

			return displayName;
		}

		public static void GetNameAndRepository(
			string displayName, out string name, out string description, out EdiRepositoryType repositoryType)
		{
			name = displayName;
			description = string.Empty;

			repositoryType = EdiRepositoryType.System;
			// Any occurrence of Custom marks the item as custom and cuts everything from the first
			// opening parenthesis, so the text must then hold one.
			if (displayName.Contains("Custom"))
			{
				repositoryType = EdiRepositoryType.Custom;
				name = displayName.Substring(0, displayName.IndexOf("(", JaldaLinContext.CaseSensitiveStringComparison))
					.Trim();
			}

			// Splits at the last hyphen: ORD - Order gives description Order, and the name is cut
			// one character before the hyphen, dropping the space there, then trimmed to ORD.
			if (name.Contains("-"))
			{
				description = name.Substring(
					name.LastIndexOf("-", JaldaLinContext.CaseSensitiveStringComparison) + 1,
					name.Length - (name.LastIndexOf("-", JaldaLinContext.CaseSensitiveStringComparison) + 1)).Trim();
				name = name.Substring(0, name.LastIndexOf("-", JaldaLinContext.CaseSensitiveStringComparison) - 1).Trim();
			}
		}
	}

	[Serializable]
	public class EdiMessageInfo : EdiItemInfo
	{
		public readonly List<string> Versions = new List<string>();

		public EdiMessageInfo()
		{
		}

		public EdiMessageInfo(EdiItemInfo info)
			: base(info)
		{
		}
	}

	public class EdiType : INamed
	{
		public string DialectDataType { get; set; }

		public string Description { get; set; }

		public DataType DataType { get; set; }

		public CoreDbType CoreDbType { get; set; }

		public int ImpliedDecimalPlaces { get; set; }

		public string Name
		{
			get => DialectDataType;
			set => DialectDataType = value;
		}
	}

	public class EdiTypeList : NamedObjectList<EdiType>
	{
		/// <summary>
		/// Yields lazily, in list order, each type whose DataType matches; several dialect types
		/// can map to one DataType.
		/// </summary>
		public IEnumerable<EdiType> GetEdiTypes(DataType dataType)
		{
			foreach (EdiType type in this)
			{
				if (type.DataType == dataType)
				{
					yield return type;
				}
			}
		}
	}

	public class EdiTypeContainer
	{
		public string Dialect;

		public readonly EdiTypeList EdiTypes = new EdiTypeList();
	}

	[Serializable]
	public class EdiDictionary
	{
		public readonly EdiCompositeElementList CompositeElements = new EdiCompositeElementList();

		public readonly EdiElementList Elements = new EdiElementList();

		public readonly EdiMessageList Messages = new EdiMessageList();

		public readonly EdiSegmentList Segments = new EdiSegmentList();

		/// <summary>
		/// Only the nodes of each message are visited, not the message object itself, while each
		/// segment is passed in whole.
		/// </summary>
		public void PrepareToSave()
		{
			foreach (EdiMessage message in Messages)
			{
				foreach (INamed node in message.Nodes)
				{
					PrepareToSave(node);
				}
			}

			foreach (EdiSegment segment in Segments)
			{
				PrepareToSave(segment);
			}
		}

		/// <summary>
		/// Reference nodes are cleared and not descended into; afterwards they keep only
		/// DictionaryItemName and must be resolved again before Element, Segment or
		/// CompositeElement is used.
		/// </summary>
		private void PrepareToSave(INamed node)
		{
			if (node is EdiElementRef element)
			{
				element.Element = null;

				return;
			}

			if (node is EdiSegmentRef segmentRef)
			{
				segmentRef.Segment = null;

				return;
			}

			if (node is EdiCompositeElementRef compositeElementRef)
			{
				compositeElementRef.CompositeElement = null;

				return;
			}


			// The as-cast selects the EdiNodeMeta overload, which recurses into child nodes; a
			// node reaching here must be an EdiNodeMeta, since null would fail at node.Nodes.
			PrepareToSave(node as EdiNodeMeta);
		}

		private void PrepareToSave(EdiNodeMeta node)
		{
			foreach (INamed subNode in node.Nodes)
			{
				PrepareToSave(subNode);
			}
		}
	}
}
