/*
 * Reads a text-only multipart response line by line into a JObject. A line starting with "--"
 * opens a property named by the rest of that line. Following lines become that property's value,
 * joined by Environment.NewLine. Each list entry's FileName is then looked up in the object, and
 * the result is assigned to the record field at the same position. A name with no matching
 * property gives null.
 */
using System.Text;
using Selmerel.Core;
using Newtonsoft.Json.Linq;

namespace Selmerel.DataTransfer.REST;

// This class' responsibility is to handle multipart reponses whose values are simple in nature.
public class MultipartTextStreamExtractor : MultipartStreamExtractorBase
{
    public MultipartTextStreamExtractor(MultipartApiClientResponseBuilder multipartContext) : base(multipartContext)
    {
    }

    public override void ExtractFromStream()
    {
        // The counter pairs the nth list entry with the nth record field, the same order in which
        // the builder created the list.
        var counter = 0;
        var jObject = GetJsonFromStream(Stream);

        foreach (var multipartData in MultipartDataList)
        {
            RecordFields[counter++].DefaultValue = jObject.GetValue(multipartData.FileName)?.ToString();
        }
    }

    private JObject GetJsonFromStream(Stream multipartResponseStream)
    {
        JObject jObject = new JObject();
        // The BOM flag lets a byte order mark override UTF-8, and disposing the reader also closes
        // the response stream.
        using (var streamReader = new StreamReader(multipartResponseStream, Encoding.UTF8, true))
        {
            var line = string.Empty;
            StringBuilder currentValue = new StringBuilder();

            // Example: lines "--city", "New", "York" give the property city with the value "New",
            // a newline, then "York".
            while ((line = streamReader.ReadLine()) != null)
            {
                ParseLineToJObject(jObject, line, currentValue);
            }

            return jObject;
        }
    }

    private void ParseLineToJObject(JObject result, string line, StringBuilder currentValue)
    {
        // this creates JSON out of mutlipart stream, so that extractor can get what it wants.
        if (line.StartsWith("--"))
        {
            AddNewProperty(result, line, currentValue);
        }
        else
        {
            AppendValueToCorrespondingProperty(result, line, currentValue);
        }
    }

    private void AppendValueToCorrespondingProperty(JObject result, string line, StringBuilder currentValue)
    {
        AppendLineToStringBuilder(line, currentValue);
        // Lines that arrive before any "--" line find no property, so they are dropped when the
        // next "--" line clears the builder.
        var lastProperty = result.Properties().LastOrDefault();

        AppendValueToJProperty(lastProperty, currentValue);
    }

    private void AppendValueToJProperty(JProperty? lastProperty, StringBuilder currentValue)
    {
        if (lastProperty != null)
        {
            // The whole accumulated text replaces the value on each line, so the property always
            // holds every line since its header.
            lastProperty.Value = currentValue.ToString();
        }
    }

    private void AppendLineToStringBuilder(string line, StringBuilder currentValue)
    {
        if (currentValue.Length > 0)
        {
            // Append a new line before adding the next line if not the first line.
            currentValue.AppendLine();
        }

        currentValue.Append(line);
    }

    private void AddNewProperty(JObject result, string line, StringBuilder currentValue)
    {
        // Substring(2) drops the leading "--" and Trim removes the surrounding spaces, so "--title
        // " becomes "title".
        var name = line.Substring(2).Trim();

        // Initialize a new property in the JSON object
        if (!result.ContainsKey(name))
        {
            // A name that already exists keeps its current value until the next value line
            // overwrites it.
            result[name] = string.Empty;
        }

        // Clearing here makes the next value line start a fresh value.
        currentValue.Clear();
    }
}
