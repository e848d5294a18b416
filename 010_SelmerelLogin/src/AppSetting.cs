/*
 * Holds application-wide settings as a persistable object whose public fields serialize as XML
 * attributes, except LicenseKey, which XML serialization skips.
 */
using System;
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Login
{
	[Serializable]
	public class AppSetting : PersistableBase
	{
		[XmlAttribute]
		public string CustMetaFilePath;

		[XmlAttribute]
		public int FiscalYearFirstMonth;

		[XmlIgnore]
		public string LicenseKey;

		[XmlAttribute]
		public string LicensedToCompany;

		[XmlAttribute]
		public string LicensedToPerson;

		[XmlAttribute]
		public string MetadataFilePath;

		[XmlAttribute]
		public string Version;
	}
}
