using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Edi
{
	/// <summary>
	/// EDI message list
	/// </summary>
	[Serializable()]
	public class EdiMessageList : NamedObjectList<EdiMessage>
	{
		public EdiMessageList()
		{
		}
	}

	/// <summary>
	/// Represents an EDI message
	/// </summary>
	[Serializable()]
	[System.Diagnostics.DebuggerDisplay("{GetType().Name} {Name}")]
	public class EdiMessage : EdiComposite
	{
		/// <summary>
		/// EDI functional identifier code
		/// </summary>
		[XmlAttribute()]
		public string FunctionalIdentifierCode;

		/// <summary>
		/// EDI transaction set
		/// </summary>
		[XmlAttribute()]
		public string Transaction;

		/// <summary>
		/// EDI transaction version
		/// </summary>
		[XmlAttribute()]
		public string Version;

		public EdiMessage()
		{
		}
	}

	/// <summary>
	/// Base class for representing EDI loops and messages
	/// </summary>
	[Serializable()]
	public abstract class EdiComposite : EdiNodeMeta
	{
		/// <summary>
		/// Specially formatted summary of the loop and its contents
		/// </summary>
		public string AppInfo;

	
		/// <summary>
		/// Walks nested loops depth first. When a segment name appears more than once, the first
		/// one found is kept.
		/// </summary>
		public Dictionary<string, EdiSegmentRef> GetAllSegmentRefs()
		{
			var dict = new Dictionary<string, EdiSegmentRef>();
			FillSegmentDictionary(this, dict);

			return dict;
		}

		private static void FillSegmentDictionary(EdiComposite composite, Dictionary<string, EdiSegmentRef> dict)
		{
			foreach (EdiBase item in composite.Nodes)
			{
				if (item is EdiSegmentRef)
				{
					if (!dict.ContainsKey(item.Name))
						dict.Add(item.Name, item as EdiSegmentRef);
				}
				else if (item is EdiComposite)
				{
					FillSegmentDictionary(item as EdiComposite, dict);
				}
			}
		}

		protected EdiComposite()
		{
		}

		/// <summary>
		/// Reads only the level from the first pipe-separated line; a blank or missing line leaves
		/// the object unset.
		/// </summary>
		protected EdiComposite(TextReader reader)
		{
			string line = reader.ReadLine();

			if (string.IsNullOrWhiteSpace(line)) return;

			String[] values = line.Split('|');

			// Throws if the first field is not an integer.
			SerializeLevel = Convert.ToInt32(values[0]);
		}

		public override void Serialize(TextWriter writer, int level)
		{
			var builder = new StringBuilder();

			// Line format: level|L|name|description|required(1/0)|min|max. Child nodes follow at
			// level + 1.
			var props = new List<object>{level, "L", Name, Description, IsRequired ? 1 : 0, MinOccurs, MaxOccurs};
			builder.Append(props.ToDelimitedString("|"));
			writer.WriteLine(builder.ToString());

			foreach (EdiBase item in Nodes)
			{
				item.Serialize(writer, level + 1);
			}
		}

	}


	/// <summary>
	/// EDI loop
	/// </summary>
	[Serializable()]
	public class EdiGroup : EdiComposite
	{
		/// <summary>
		/// Specifies the identifier chain of the loop
		/// </summary>
		public string LoopIdentifierCode
		{
			get
			{
				// With no name, the first segment's name is used, or null if the loop does not
				// start with a segment.
				if (string.IsNullOrWhiteSpace(Name))
				{

					if (Nodes.Count > 0 && Nodes[0] is EdiSegmentRef)
                        return ((EdiSegmentRef)Nodes[0]).Segment.Name;
					return null;
				}

				if (!Name.StartsWith("LOOP_"))
                    return Name;
					
                // Removes the five-character "LOOP_" prefix, so "LOOP_N1" gives "N1".
                return Name.Substring(5);
			}
		}

		/// <summary>
		/// Specifies the value for the disambiguation
		/// element, in elements where it is needed
		/// </summary>
		public string LoopDisambiguationElementValue;

		/// <summary>
		/// Specifies the index of the disambiguation element in the
		/// loop
		/// </summary>
		public int LoopDisambiguationElementIndex = -1;

	}

	/// <summary>
	/// Composite base object list
	/// </summary>
	[Serializable()]
	public class EdiCompositeList : NamedObjectList<EdiComposite>
	{
		public EdiCompositeList()
		{
		}
	}
}
