/*
 * Loads and saves ServerConnectPropertiesGeneral as an XML file through XmlConverter. Unlike
 * ServerConnectPropertiesPersister, it does no existence check before loading.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
	public class ServerConnectPropertiesGeneralFilePersister
	{
		public ServerConnectPropertiesGeneral LoadFromFile(string filePath)
		{
			return (ServerConnectPropertiesGeneral) XmlConverter.XmlFileToClassObject(filePath, typeof(ServerConnectPropertiesGeneral));
		}

		public void SaveToFile(ServerConnectPropertiesGeneral properties, string filePath)
		{
			XmlConverter.ClassObjectToXmlFile(properties, filePath);
		}
	}
}
