/*
 * Loads and saves ServerConnectProperties as XML files through XmlConverter. When
 * FilePath.FileExists is false, loading returns a new default ServerConnectProperties, so callers
 * always get an object.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public class ServerConnectPropertiesPersister
    {
        public ServerConnectProperties LoadFromFile(string filePath)
        {
            if (FilePath.FileExists(filePath))
            {
                return (ServerConnectProperties) XmlConverter.XmlFileToClassObject(filePath, typeof(ServerConnectProperties));
            }
			
            return new ServerConnectProperties();
        }

        public void SaveToFile(ServerConnectProperties properties, string filePath)
        {
            XmlConverter.ClassObjectToXmlFile(properties, filePath);
        }
    }
}
