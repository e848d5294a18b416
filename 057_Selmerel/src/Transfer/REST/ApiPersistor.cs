/*
 * Reads and writes RestApiSet objects as XML files through XmlConverter. Load records the source
 * path in Fullpath. The one-argument Save writes back to that path, and the two-argument Save
 * takes only its file name from it.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Rest
{
    public class ApiPersistor
    {
        public static RestApiSet Load(string apiFilePath)
        {
            RestApiSet set = null;
            // An empty or null path returns null without touching disk.
            if (string.IsNullOrEmpty(apiFilePath)) return set;
            set = (RestApiSet)XmlConverter.XmlFileToClassObject(apiFilePath, typeof(RestApiSet));
            set.Fullpath = apiFilePath;
            return set;
        }

        public static void Save(RestApiSet apiset)
        {
            XmlConverter.ClassObjectToXmlFile(apiset, apiset.Fullpath);
        }

        public static void Save(RestApiSet apiset, string destination)
        {
            // Only the file name of Fullpath is kept, so a set loaded from any folder is written
            // as that same name inside destination.
            string dest = Path.Combine(destination, Path.GetFileName(apiset.Fullpath));
            XmlConverter.ClassObjectToXmlFile(apiset, dest);
        }
    }
}
