/*
 * Deserializes the JSON file at a path into T with a default Newtonsoft serializer, reading it as
 * a stream; FileMode.Open throws if the file is missing.
 */
using Newtonsoft.Json;

namespace Selmerel.TransferControls.TextReport.AutoLayoutAI;

public static class JsonReader<T>
{
    public static T? ParseJson(string filePath)
    {
        // Open the text file using a stream reader.
        
        using (var file = new FileStream(filePath, FileMode.Open))
        using (var sr = new StreamReader(file))
        using (JsonTextReader reader = new JsonTextReader(sr))
        {
            var serializer = new JsonSerializer();
            return (T)serializer.Deserialize(reader, typeof(T));
        }
    }
}
