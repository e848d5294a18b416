/*
 * Wraps an AiTemplateManager to expose only its sorted template names and resolution. An unknown
 * name makes the manager throw KeyNotFoundException.
 */
using System.Collections.Generic;
using Selmerel.DataTransfer.AIFeatures;
using Selmerel.Transfer.AiAgent;

public class AiTemplateContext
{
    private AiTemplateManager _manager;

    public AiTemplateContext(AiTemplateManager manager)
    {
        _manager = manager;
    }

    public IEnumerable<string> TemplateNames => _manager.TemplateNames;
    public string ResolveTemplate(string templateName, IReadOnlyDictionary<string, string> values)
    {
        return _manager.ResolveTemplate(templateName, values);
    }
}
