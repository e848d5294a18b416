using System;
using System.Collections.Generic;
using System.IO;
using Selmerel.Core;
using Selmerel.Transfer;
namespace  Selmerel.Transfer
{
	public  class FileTypeDetector
	{
		static readonly Dictionary<string, FileType> KnownTypes;
		 static FileTypeDetector()
		{
			KnownTypes = new Dictionary<string, FileType>();
			KnownTypes.Add("DataflowDocument", FileType.Df);
			KnownTypes.Add("RDataflowDocument", FileType.RDataFlow);
			KnownTypes.Add("WorkflowDocument", FileType.Wf);
			KnownTypes.Add("AiflowDocument", FileType.Aif);
			KnownTypes.Add("DataModel", FileType.Rmd);
			KnownTypes.Add("LogFile", FileType.TransferLog);
			KnownTypes.Add("SubDataflowDocument", FileType.Sf);
			KnownTypes.Add("TransferSetting", FileType.TransferSettings);
			KnownTypes.Add("Project", FileType.SelmerelProject);
			KnownTypes.Add("schema", FileType.UmlAssociationSchema);
		}
		/// <summary>
		/// Open failures, such as a missing file or denied access, are wrapped in
		/// TransferException. Content problems never throw; the stream overload handles them.
		/// </summary>
		static public FileType GetFileType(string filePath)
		{
			try
			{
				using (Stream stream = CPFileStream.Create(filePath, FileMode.Open, FileAccess.Read))
				{
					return GetFileType(stream);
				}
			}
			catch (Exception ex)
			{
				throw new TransferException(ex);
			}
		}
		/// <summary>
		/// Only the first content node is read, so the rest of the document is never parsed.
		/// Unreadable input or a non-element root gives SelmerelFile.
		/// </summary>
		static public FileType GetFileType(Stream stream)
		{
			try
			{
				using (System.Xml.XmlReader reader = System.Xml.XmlReader.Create(stream))
				{
					System.Xml.XmlNodeType node = reader.MoveToContent();
					if (node == System.Xml.XmlNodeType.Element)
					{
						FileType type = GetFileTypeForTopElement(reader.Name);
						return type;
					}
					else
						return FileType.SelmerelFile;
				}
			}
			catch (Exception)
			{
				return FileType.SelmerelFile;
			}
		}
		/// <summary>
		/// The lookup uses the default ordinal, case-sensitive comparer. A root not in the table
		/// gives Unknown, which differs from the SelmerelFile result for unreadable input.
		/// </summary>
		static FileType GetFileTypeForTopElement(string elementName)
		{
			FileType type = FileType.SelmerelFile;
			if (KnownTypes.TryGetValue(elementName, out type))
				return type;
			return FileType.Unknown;
		}
	}
}
