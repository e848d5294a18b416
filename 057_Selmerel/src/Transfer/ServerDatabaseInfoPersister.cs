/*
 * Loads and saves DatabaseInfo as an XML file through XmlConverter, casting the deserialized
 * object back to DatabaseInfo. It makes no existence check before loading.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public class ServerDatabaseInfoPersister
    {
        public DatabaseInfo LoadFromFile(string filePath)
        {
            return (DatabaseInfo)XmlConverter.XmlFileToClassObject(filePath, typeof(DatabaseInfo));
        }

        public void SaveToFile(DatabaseInfo databaseInfo, string filePath)
        {
            XmlConverter.ClassObjectToXmlFile(databaseInfo, filePath);
        }
    }
}
