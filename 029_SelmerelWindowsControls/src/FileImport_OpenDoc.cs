/*
 * Plain option bags for opening files. The base class carries the path, an encoding name as a
 * string, and a new-file flag. The text variant adds line length, editor type and field delimiter,
 * while the XML variant adds schemas and initial text.
 */
using System.Collections.Generic;
using System.Xml.Schema;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Transfer;

namespace Selmerel.WindowsControls
{
	public class FileOpenOptions
	{
		public string FilePath { get; set; }
		public string Encoding { get; set; }
		public bool IsNewFile { get; set; }
	}

	public class TextFileOpenOptions : FileOpenOptions
	{
		public int LineLength { get; set; }
		public EditorType EditorType { get; set; }
		public string FieldDelimiter { get; set; }
	}

	public class XmlFileOpenOptions : FileOpenOptions
	{
		/// <summary>
		/// Starts as an empty list, so callers can add schemas without a null check.
		/// </summary>
		public ICollection<XmlSchema> Schemas = new List<XmlSchema>();
		public string InitialText { get; set; }
		public bool CanLoadSchemas { get; set; }
	}
}
