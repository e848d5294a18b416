using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Edi
{
	[Serializable]
	public abstract class EdiRefNodeMeta : EdiNodeMeta, IRefNode
	{
		protected EdiRefNodeMeta()
		{
		}

		public string DictionaryItemName { get; set; }

		/// <summary>
		/// Reads one line of the form level|prefix|name|dictionary name|required flag|min|max; a blank
		/// line leaves defaults in place.
		/// </summary>
		protected EdiRefNodeMeta(TextReader reader)
		{
			string line = reader.ReadLine();
			if (string.IsNullOrWhiteSpace(line))
			{
				return;
			}

			string[] fields = line.Split('|');

			SerializeLevel = Convert.ToInt32(fields[0]);
			Name = fields[2];
			DictionaryItemName = fields[3];
			// Only "1" means required; any other text is read as false.
			IsRequired = fields[4] == "1";
			MinOccurs = Convert.ToInt32(fields[5]);
			MaxOccurs = Convert.ToInt32(fields[6]);
		}

		/// <summary>
		/// Writes level and prefix before the name, in the same layout that the reader above
		/// consumes.
		/// </summary>
		public override void Serialize(TextWriter writer, int level)
		{
			var sb = new StringBuilder();

			var values = new System.Collections.Generic.List<object>
			{
				level,
				Prefix,
				Name,
				DictionaryItemName,
				IsRequired ? 1 : 0,
				MinOccurs,
				MaxOccurs
			};

			sb.Append(values.ToDelimitedString("|"));

			writer.WriteLine(sb.ToString());
		}

		protected abstract string Prefix { get; }
		[XmlIgnore]
		public abstract EdiBase DictionaryItem { get; set; }
	}
}
