/*
 * Loads and saves UdDocument objects. Files with a .xmod, .mod or .dpws extension, in any letter
 * case, go through a converter instead of XML deserialization. Either way, the loaded document
 * then has its paths mapped with the host given to the constructor. Saving stamps the document's
 * ProductVersion after the base pre-save step.
 */
using Selmerel.Core;
using System.Xml.Serialization;

using Selmerel.Persistence;
using Selmerel.Transfer.Monarch;

namespace Selmerel.Transfer
{
	public class UdDocumentPersister : ObjectPersister<UdDocument>
	{
		private readonly IServerComponentHost Host;

		public UdDocumentPersister(IServerComponentHost host, IProjectContext repository = null, bool isRuntime = false) : base("Text Report", "TextReport")
		{
			IsRuntime = isRuntime;
			Archive = repository;
			Host = host;
		}
		
		public UdDocumentPersister(IProjectContext repository = null, bool isRuntime = false) : base("Text Report", "TextReport")
		{
			IsRuntime = isRuntime;
			Archive = repository;
		}
		
		protected override UdDocument CreateObject(CPTopObject cpo)
		{
			return null;
		}

		public override UdDocument LoadXmlFromFile(string filePath, IFileContext context)
		{
			UdDocument udDoc;

			string extension = FilePath.GetExtension(filePath);
			if (extension != null && (extension.ToLower() == ".xmod" || extension.ToLower() == ".mod" || extension.ToLower () == ".dpws"))
			{
				udDoc = LoadMonarchModel(filePath);
			}
			else
			{
				udDoc = base.LoadXmlFromFile(filePath, context);
			}

			udDoc.PathsToServer(Host);
			return udDoc;
		}

		private UdDocument LoadMonarchModel(string filePath)
		{
			var converter = new MonarchConverter();
			return converter.ConvertMonarch(filePath);
		}

		protected override void PerformPreSave(UdDocument Obj, string filePath)
		{
			base.PerformPreSave(Obj, filePath);
			Obj.ProductVersion = JaldaLinContext.Version;
		}

		/// <summary>
		/// Deserializes an XML string directly, with no extension check and no path mapping.
		/// </summary>
		public UdDocument LoadFromXml(string xml) => (UdDocument)XmlConverter.XmlToClassObject(xml, typeof(UdDocument));
	}
}
