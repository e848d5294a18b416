/*
 * Stores versions by number and creates an empty Version on first request, sharing it afterwards.
 */
using System;
using System.Collections.Generic;

namespace Selmerel.Edi
{
	public class VersionList : Dictionary<string, Version>
	{
		public Version GetVersion(string version)
		{
			if (ContainsKey(version))
			{
				return this[version];
			}

			var v = new Version {VersionNum = version};
			Add(version, v);
			return v;
		}
	}
}
