using System.IO;
using Selmerel.WindowsControls;
using Selmerel.DataTransfer.Utils;

namespace Selmerel.QueryEditor;

/// <summary>
/// Debug command to generate markdown documentation for all ISupportMcpTool classes
/// </summary>
internal class CommandDebugGenerateMcpToolMarkdown : DevCommandBase
{
    public CommandDebugGenerateMcpToolMarkdown()
    {
        Descriptor = new Selmerel.Localization.LocalizableCommand
        {
            MenuItemText = "Generate MCP Tool Markdown",
            TooltipText = "Generate markdown documentation for all ISupportMcpTool classes"
        };
        IsAsync = true;
    }

    protected override async Task PerformAsync()
    {
        await GenerateMcpToolMarkdown();
    }

    /// <summary>
    /// Generates markdown documentation for all ISupportMcpTool classes and saves it to a fixed output directory
    /// </summary>
    public static async Task GenerateMcpToolMarkdown()
    {
        try
        {
            // Writes to a fixed absolute folder, whatever project or user is active.
            var outputDirectory = Path.Combine("C:/Markdown", "McpToolDocumentation");
            
            // Generate multiple files for this specific command
            McpToolMarkdownGenerator.GenerateMarkdownFiles(outputDirectory);
            
            // Count the generated files
            var allFiles = Directory.GetFiles(outputDirectory, "*.md", new EnumerationOptions { RecurseSubdirectories = true });
            // The search is recursive, so the count also includes any .md files left over in that
            // folder from earlier runs.
            var fileCount = allFiles.Length;
            
            Console.WriteLine($"Successfully generated {fileCount} markdown files in: {outputDirectory}");
            
            // List generated files
            foreach (var file in allFiles)
            {
                var fileName = Path.GetFileName(file);
                Console.WriteLine($"  - {fileName}");
            }

            // Show success message to the user via UI
            InfoBoxWPF.Show($"Generating MCP Tool markdown: {fileCount} files generated.");
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(ex, $"Error generating MCP Tool markdown: {ex.Message}", null);
            // The error is shown to the user and then rethrown.
            throw; // Re-throw to ensure proper error handling upstream
        }
    }

    /// <summary>
    /// Generates markdown documentation for a specific ISupportMcpTool class
    /// </summary>
    /// <param name="className">The name of the class to generate markdown for</param>
    /// <param name="outputPath">The output path for the markdown file</param>
    public static void GenerateMarkdownForSpecificClass(string className, string outputPath)
    {
        try
        {
            var mcpToolClasses = McpToolMarkdownGenerator.GetMcpToolClasses();
            // Matches the type name case-insensitively and uses the first match.
            var targetClass = mcpToolClasses.FirstOrDefault(t => t.Name.Equals(className, StringComparison.OrdinalIgnoreCase));
            
            if (targetClass == null)
            {
                throw new ArgumentException($"Class '{className}' not found or does not implement ISupportMcpTool");
            }

            McpToolMarkdownGenerator.GenerateMarkdownFile(targetClass, outputPath);
            Console.WriteLine($"Successfully generated markdown for {className} at: {outputPath}");
        }
        catch (Exception ex)
        {
            Console.WriteLine($"Error generating markdown for {className}: {ex.Message}");
            throw;
        }
    }
}
