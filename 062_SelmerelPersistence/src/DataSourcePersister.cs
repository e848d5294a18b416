/*
 * Persists DataSource objects through ObjectPersister by storing each one as an XML string field
 * plus its provider type name, and rebuilds them from that XML on load.
 */
using System.Data;
using Selmerel.Core;

namespace Selmerel.Persistence
{
	public class DataSourcePersister :
		ObjectPersister<DataSource>
	{
		public DataSourcePersister()
			: base("DataSource", "DataSource")
		{
		}

		protected override DataSource CreateObject(CPTopObject cpo)
		{
			string xmlstr = (string)cpo.GetValue(XmlDataFieldName);
			// Null or empty XML means the stored row cannot describe a data source, so loading
			// fails with a localized error.
			if (string.IsNullOrEmpty(xmlstr))
			{
				throw new CPObjectPersistenceException(Localization.Localizable.Messages.InvalidDatasource_NoXMLDataWasFound.Text);
			}
			return ConvertXmlToClassObject(xmlstr);
		}

		protected override void FillCPObjectElements(CPTopObject cpo, DataSource obj, IDbConnection connection)
		{
			cpo.SetValue(XmlDataFieldName, ConvertClassObjectToXml(obj));
			cpo.SetValue("DataProviderType", EnumProcessor.GetName(typeof(DataProviderType), obj.DatabaseInfo.DataProvider));
		}
	}
}
