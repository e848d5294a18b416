/*
 * Flattens a flat JSON object of string values into key=value pairs joined by "&" in dictionary
 * order, so {"a":"1","b":"2"} gives a=1&b=2.
 */
using System.Collections.Generic;
using System.Text.Json;

namespace Selmerel.TransferControls;

    public class JsonToUrlEncoder
    {
        public static string ConvertToUrlEncoded(string json)
        {
            // Values that are not JSON strings make deserialization throw, and a JSON null yields
            // a null dictionary that fails in the loop below.
            var dictionary = JsonSerializer.Deserialize<Dictionary<string, string>>(json);
            var encodedList = new List<string>();

            foreach (var kvp in dictionary)
            {
                var key = kvp.Key;
                var value = kvp.Value;

                encodedList.Add($"{key}={value}");
            }

            return string.Join("&", encodedList);
        }
    }
