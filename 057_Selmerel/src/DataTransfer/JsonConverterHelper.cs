/*
 * Wraps System.Text.Json so that any serialization or deserialization failure surfaces as a
 * CPException carrying only the original message.
 */
using Selmerel.Core;
using System;
using System.Text.Json;

namespace Selmerel.DataTransfer;

public class JsonConverterHelper
{
    public static string Serialize<T>(T obj)
    {
        try
        {
            return JsonSerializer.Serialize(obj);
        }
        catch (Exception ex)
        {
            throw new CPException(ex.Message);

        }
    }

    public static T Deserialize<T>(string json)
    {
        try
        {
            // Options are built on every call, and property matching ignores case, so a JSON key
            // "name" fills a property Name.
            var options = new JsonSerializerOptions
            {
                PropertyNameCaseInsensitive = true
            };
            return JsonSerializer.Deserialize<T>(json, options);

        }
        catch (Exception ex)
        {
            throw new CPException(ex.Message);
        }
    }
}
