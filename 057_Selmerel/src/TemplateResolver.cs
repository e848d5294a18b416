/*
 * Replaces each {{key}} placeholder in a template with its value from the dictionary and fails if
 * any key is missing.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class TemplateResolver
{
    public static string ResolveTemplate(
        string template,
        Dictionary<string, string> values)
    {
        try
        {
            // Find all handlebars in the template
            var matches = Regex.Matches(template, @"\{\{(.*?)\}\}");
            
            foreach (Match match in matches)
            {
                // Keys are trimmed, so {{ name }} and {{name}} both look up name. The lazy match
                // ends at the first closing braces.
                string key = match.Groups[1].Value.Trim();
                
                // Check if we have a replacement value
                if (!values.ContainsKey(key))
                {
                    throw new KeyNotFoundException($"Template key '{key}' not found in provided values");
                }
                
                // Replace the handlebar with its value
                template = template.Replace(match.Value, values[key]);
            }
            
            return template;
        }
        catch (Exception ex)
        {
            // Every failure, a missing key included, is rethrown as a plain Exception carrying
            // only the message, so callers cannot catch KeyNotFoundException by type.
            throw new Exception($"Error processing template: {ex.Message}");
        }
    }
}
