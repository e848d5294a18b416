/*
 * Reads the text of the file with the given path and its extension changed to json.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
    internal static class TestJson
    {
        public static string ReadJson(string filePath)
        {
            var jsonFilePath = Path.ChangeExtension(filePath, "json");
            var json         = FilePath.ReadAllText(jsonFilePath);

            return json;
        }
    }
}
