/*
 * Copies each key and value of a Python mapping into a string dictionary while holding the GIL,
 * then passes that dictionary with the text to TemplateResolver.ResolveTemplate.
 */
using Python.Runtime;

namespace Selmerel.Transfer.AiAgent;

public class AiTemplateResolver
{
    public string ResolveTemplate(string context, dynamic values)
    {
        var resolved = new Dictionary<string, string>();
        using (Py.GIL())
        {
            foreach (var key in values)
            {
                resolved[key.ToString()] = values[key.ToString()].ToString();
            }
        }

        return TemplateResolver.ResolveTemplate(context, resolved);
    }
}
