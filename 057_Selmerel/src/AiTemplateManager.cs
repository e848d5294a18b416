/*
 * Loads AI templates from files and keeps them in a dictionary keyed by file name without
 * extension. The files are either those a project archive lists as template data models or every
 * .atem file under a folder. Each load replaces the whole set, and files that do not yield a
 * template are skipped. Callers can then list names, look up or resolve a template with supplied
 * values, or write every template's wrapper code to a file or writer.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.Transfer.AiAgent;
   
public class AiTemplateManager
{
    /// <summary>
    /// The field is public and mutable, and the parameterless constructor leaves it empty until
    /// LoadTemplates or outside code fills it.
    /// </summary>
    public readonly Dictionary<string, AiTemplate> Templates = new();
    public AiTemplateManager()
    {
    }
    
    public AiTemplateManager(IArchive project)
    {
        var templateFiles = project.GetFileList(FileType.TemplateDataModel);
        LoadTemplates(templateFiles);
    }
    public AiTemplateManager(string folderPath)
    {
        var templateFiles = Directory.GetFiles(folderPath, "*.atem",SearchOption.AllDirectories);
        LoadTemplates(templateFiles);
    }
    
    public void LoadTemplates(IEnumerable<string> files)
    {
        // Clearing first means a second call discards every template from the previous load.
        Templates.Clear();
        foreach (var file in files)
        {
            var template = LoadTemplate(file);
            if (template == null)
            {
                continue;
            }
            // Same-named files in different folders share one key, so the file enumerated later
            // replaces the earlier one.
            Templates[template.Name] = template;
        }
    }

    public AiTemplate LoadTemplate(string file)
    {
        var template = new AiTemplateDocumentPersister().LoadXmlFromFile(file)?.Template;
        if (template == null)
        {
            return null;
        }
        // The key comes from the file name and overrides any name stored in the template; for
        // example, prompts/Summary.atem becomes Summary.
        var name = Path.GetFileNameWithoutExtension(file);
        template.FilePath = file;
         template.Name= name;
        
        return template;
    }

    public IEnumerable<string> TemplateNames => Templates.Keys.OrderBy(item=>item);
    public bool TryGetTemplate(string templateName, out AiTemplate template)
    { 
        return Templates.TryGetValue(templateName, out template);
    }
    public string ResolveTemplate(string templateName, IReadOnlyDictionary<string, string> values)
    {
        if (Templates.TryGetValue(templateName, out var template))
        {
            return template.Resolve(values);
        }

        // Unlike TryGetTemplate, an unknown name throws here instead of returning false.
        throw new KeyNotFoundException($"Template {templateName} not found");
    }

    public void BuildWrappers(string filePath)
    {
        using (var writer = new StreamWriter(filePath))
        {
            BuildWrappers(writer);
        }
    }
    

    public void BuildWrappers(TextWriter writer)
    {
        // Wrappers are written one WriteLine per template, in the dictionary's enumeration order.
        foreach (var template in Templates.Values)
        {
            writer.WriteLine(template.GetWrapperCode());
        }
    }
}
