/*
 * Writes Markdown reference pages for flow item classes that implement ISupportMcpTool. Classes
 * are found by reflection over the given assemblies, or over every assembly loaded in the current
 * domain, and each is created through its parameterless constructor to read its template type and
 * JSON schema. Pages go into a folder named after the class's category, with file names built from
 * the display name and template name; a failure for one class is written to the console and the
 * loop goes on. Names and descriptions come first from FlowTemplateNameAttribute, then from the
 * XML documentation, then from the class name.
 */
using Selmerel.DataContracts;
using Selmerel.Transfer;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;

namespace Selmerel.DataTransfer.Utils
{
    public static class McpToolMarkdownGenerator
    {
        public static void GenerateMarkdownFiles(string outputDirectory, Assembly[] assemblies = null)
        {
            if (!Directory.Exists(outputDirectory))
            {
                Directory.CreateDirectory(outputDirectory);
            }

            var assembliesToScan = assemblies ?? AppDomain.CurrentDomain.GetAssemblies();
            var mcpToolClasses = FindMcpToolClasses(assembliesToScan);

            foreach (var mcpToolClass in mcpToolClasses)
            {
                try
                {
                    var markdown = GenerateMarkdownForClass(mcpToolClass);
                    var templateName = GetTemplateName(mcpToolClass);
                    var templateDisplayName = GetTemplateDisplayName(mcpToolClass);
                    var templateCategory = GetTemplateCategory(mcpToolClass);

                    // The category is one of Workflow, AiFlow, DataModel or Dataflow, so at most
                    // four subfolders are made.
                    var categoryDir = Path.Combine(outputDirectory, templateCategory);
                    if (!Directory.Exists(categoryDir))
                    {
                        Directory.CreateDirectory(categoryDir);
                    }

                    // Example: display name "Sort rows" with template name "Sort" gives "Sort
                    // rows-Sort.md"; two classes that give the same pair overwrite each other's
                    // file.
                    var fileName = $"{templateDisplayName}-{templateName}.md";
                    var filePath = Path.Combine(categoryDir, fileName);

                    File.WriteAllText(filePath, markdown, Encoding.UTF8);
                }
                catch (Exception ex)
                {
                    // Any exception, such as a failed constructor or cast, is logged by class name
                    // and skipped so the remaining classes still get pages.
                    Console.WriteLine($"Error generating markdown for {mcpToolClass.Name}: {ex.Message}");
                }
            }
        }

        private static IEnumerable<Type> FindMcpToolClasses(Assembly[] assemblies)
        {
            var mcpToolInterface = typeof(ISupportMcpTool);

            // Dynamic assemblies are dropped, only concrete non-interface classes assignable to
            // ISupportMcpTool are kept, and they are ordered by simple name; the query is lazy and
            // runs each time it is enumerated.
            return assemblies
                .Where(a => !a.IsDynamic)
                .SelectMany(a => a.GetLoadableTypes())
                .Where(t => t.IsClass && !t.IsAbstract && !t.IsInterface && mcpToolInterface.IsAssignableFrom(t))
                .OrderBy(t => t.Name);
        }

        private static string GenerateMarkdownForClass(Type mcpToolClass)
        {
            var sb = new StringBuilder();
            var templateName = GetTemplateName(mcpToolClass);
            var templateCategory = GetTemplateCategory(mcpToolClass);
            var templateDisplayName = GetTemplateDisplayName(mcpToolClass);

            // The cast expects every tool class to also implement IFlowItemData; without that or a
            // public parameterless constructor this throws and the caller logs it.
            var instance = (IFlowItemData)Activator.CreateInstance(mcpToolClass);

            sb.AppendLine($"# {templateName}");
            sb.AppendLine();
            sb.AppendLine();

            sb.AppendLine($"**Display Name:** {templateDisplayName}");
            sb.AppendLine($"**Category:** {templateCategory}");
            sb.AppendLine($"**Type:** {instance.TemplateType.ToString()}");
            sb.AppendLine();

            sb.AppendLine("## Short Description");
            var description = GetClassDescription(mcpToolClass);
            sb.AppendLine(description);
            sb.AppendLine();

            sb.AppendLine("## Description");
            // Filled by the same lookup as the short description, so both sections show the same
            // text.
            var description2 = GetClassDescription(mcpToolClass);
            sb.AppendLine(description2);
            sb.AppendLine();

            sb.AppendLine("## Properties");
            // The schema comes from a second, separate instance; errors there become text inside
            // the code block instead of exceptions.
            var schema = GetClassSchema(mcpToolClass);
            sb.AppendLine("```json");
            sb.AppendLine(schema);
            sb.AppendLine("```");
            sb.AppendLine();

            return sb.ToString();
        }

        private static string GetClassDescription(Type mcpToolClass)
        {
            var flowTemplateAttr = mcpToolClass.GetCustomAttribute<FlowTemplateNameAttribute>();
            // With a non-empty attribute name the description is just "Flow template: " plus that
            // name, and the XML documentation is never read.
            if (flowTemplateAttr != null && !string.IsNullOrEmpty(System.Convert.ToString(flowTemplateAttr.Name)))
            {
                return $"Flow template: {flowTemplateAttr.Name}";
            }

            var xmlDoc = GetXmlDocumentation(mcpToolClass);
            if (!string.IsNullOrEmpty(xmlDoc))
            {
                return xmlDoc;
            }

            return $"MCP Tool class: {mcpToolClass.Name}";
        }

        private static string GetClassSchema(Type mcpToolClass)
        {
            try
            {
                var instance = Activator.CreateInstance(mcpToolClass);
                if (instance is ISupportMcpTool mcpTool)
                {
                    return mcpTool.GetSchemaForAction();
                }
            }
            catch (Exception ex)
            {
                return $"Error retrieving schema: {ex.Message}";
            }

            // Reached when the instance is not an ISupportMcpTool, which can only happen for a
            // type passed straight to GenerateMarkdownFile.
            return "Schema not available";
        }

        private static string GetXmlDocumentation(Type type)
        {
            try
            {
                var assembly = type.Assembly;
                // The documentation file is looked for next to the assembly with .dll swapped for
                // .xml, e.g. Tools.dll becomes Tools.xml; if it is missing the result is empty.
                var assemblyPath = assembly.Location.Replace(".dll", ".xml");

                if (!File.Exists(assemblyPath))
                {
                    return string.Empty;
                }

                var xmlDoc = XDocument.Load(assemblyPath);
                // Type entries in the documentation file are keyed as "T:" followed by the full
                // type name.
                var memberName = $"T:{type.FullName}";

                var member = xmlDoc.Descendants("member")
                    .FirstOrDefault(m => m.Attribute("name")?.Value == memberName);

                var summary = member?.Element("summary");
                if (summary != null)
                {
                    // Only the summary's text content is returned, trimmed, so inner elements lose
                    // their markup.
                    return summary.Value.Trim();
                }
            }
            catch
            {
                // If XML documentation is not available, silently fail
            }

            return string.Empty;
        }

        private static string GetTemplateName(Type mcpToolClass)
        {
            var flowTemplateAttr = mcpToolClass.GetCustomAttribute<FlowTemplateNameAttribute>();
            if (flowTemplateAttr != null && !string.IsNullOrEmpty(flowTemplateAttr.Name))
            {
                return flowTemplateAttr.Name;
            }
            return mcpToolClass.Name;
        }

        private static string GetTemplateCategory(Type mcpToolClass)
        {
            // The checks run in this order and the first match wins; any other class counts as
            // Dataflow.
            if (mcpToolClass.IsAssignableTo(typeof(Transfer.Workflow.WorkflowItemDataBase)))
                return "Workflow";
            if (mcpToolClass.IsAssignableTo(typeof(Transfer.AiAgent.AiFlowItemData)))
                return "AiFlow";
            if (mcpToolClass.IsAssignableTo(typeof(DataModelItemDataEntityBase)))
                return "DataModel";
            return "Dataflow";
        }

        private static string GetTemplateDisplayName(Type mcpToolClass)
        {
            var flowTemplateAttr = mcpToolClass.GetCustomAttribute<FlowTemplateNameAttribute>();
            if (flowTemplateAttr != null && !string.IsNullOrEmpty(flowTemplateAttr.Name))
            {
                try
                {
                    var templateName = flowTemplateAttr.Name;
                    // The display name is the loaded template's Description, and any failure to
                    // load falls back to the class name below.
                    var actionTemplate = FlowTemplateLoader.Instance.Get(templateName);
                    return actionTemplate.Description;
                }
                catch
                {
                    // If we can't load the template, fall back to class name
                }
            }
            return mcpToolClass.Name;
        }

        public static void GenerateMarkdownFile(Type mcpToolClass, string outputPath)
        {
            var markdown = GenerateMarkdownForClass(mcpToolClass);
            var directory = Path.GetDirectoryName(outputPath);

            // For an outputPath with no directory part nothing is created and the file is written
            // relative to the current directory.
            if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            File.WriteAllText(outputPath, markdown, Encoding.UTF8);
        }

        public static IEnumerable<Type> GetMcpToolClasses(Assembly[] assemblies = null)
        {
            // Public entry to the same lazy class discovery that GenerateMarkdownFiles uses.
            var assembliesToScan = assemblies ?? AppDomain.CurrentDomain.GetAssemblies();
            return FindMcpToolClasses(assembliesToScan);
        }
    }
}
