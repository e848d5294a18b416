/*
 * Caches parsed partner files by path, at most 10 entries with a five-minute limit, and rereads a
 * file's XML whenever its timestamps differ from those recorded at load.
 */
using System;
using Selmerel.Core;
using Selmerel.Core.Files;

namespace Selmerel.Edi
{
	internal class EdiPartnerCache : Cache<string, EdiPartner>
	{
		public EdiPartnerCache() : base(JaldaLinContext.CaseInsensitiveComparer)
		{
			MaximumCacheTime = new TimeSpan(days: 0, hours: 0, minutes: 5, seconds: 0);
			MaximumCapacity = 10;
		}

		protected override void ReloadIfStale(CacheEventArgs<string, EdiPartner> args, IArchive archive, IFileContext context)
		{
			var fileInfo = FilePath.GetFileInfo(args.Key);
			var part = args.Value;
			// A cached partner is kept only while both the last-write and creation times match the
			// values captured when it was parsed. Any difference, or no cached value, forces a
			// reload.
			if (part != null && fileInfo.LastWriteTime == part.FileInfoWhenLoaded.LastWriteTime
			                 && fileInfo.CreationTime == part.FileInfoWhenLoaded.CreationTime)
				return;

			var partner = (EdiPartner) XmlConverter.XmlFileToClassObject(args.Key, typeof(EdiPartner));
			partner.FileInfoWhenLoaded = fileInfo;
			args.Value = partner;
		}
	}
}
