/*
 * Loads go through one static cache shared by every persister instance. Save writes XML straight
 * to the file, and the cache picks up the change through the file's timestamps.
 */
using Selmerel.Persistence;
using Selmerel.Core;

namespace Selmerel.Edi
{
	public class EdiPartnerPersister : ObjectPersister<EdiPartner>
	{
		public EdiPartnerPersister() : base("EdiPartner", "EdiPartner")
		{
		}


		private static readonly EdiPartnerCache PartnerCache = new EdiPartnerCache();

		public EdiPartner Load(string filePath)
		{
			return PartnerCache[filePath];
		}

		public void Save(EdiPartner partner, string filePath,IFileContext context)
		{
			XmlConverter.ClassObjectToXmlFile(partner, filePath);
		}
	}
}
