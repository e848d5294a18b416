/*
 * Exposes static rule-engine functions for QA work. IsScanned runs a Python process on a PDF and
 * reads a result word from its printed output. Other functions parse or compile ATL script text,
 * pull the query out of a data prep document, and check that a script survives a round trip
 * through parsing, text regeneration and reparsing. The methods share no state. IsScanned wraps
 * any failure in a new exception, while ExtractAtlScript turns a failure into its second returned
 * item.
 */
using System.Text.RegularExpressions;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.RulesEngine.Atl;
using Selmerel.Transfer.Dataflow;
using Selmerel.Parser;
using Selmerel.Transfer.Server;
using AtlScriptInfo = Selmerel.Transfer.Dataflow.AtlScriptInfo;
using CheckPdfTypePyArguments = Selmerel.DataTransfer.CheckPdfTypePyArguments;

namespace Selmerel.Transfer.Debug_and_Test;

/// <summary>
/// Contains a set of general-purpose functions for use in AtlEngine.
/// </summary>
[RuleFunctionClass]
public static class AtlFunctionsQA
{
    [Function("Checks if a PDF is digital or scanned")]
    [Category("Files")]
    [Parameter("FilePath", "Path to the PDF file")]
    public static bool IsScanned(string pdfFilePath)
    {
        // args is declared outside the try so the finally block can still clean up, and the
        // null-conditional call there covers a failure that happens before args is assigned.
        CheckPdfTypePyArguments? args = null;
        var localPdfPath = pdfFilePath;
        var pythonRunner = new PyExecuterBase();

        try
        {
            // In a cloud deployment a cloud path is first copied to a local file, and that file
            // becomes SourceFilePath. The copy is added to PathsToDelete so DeleteTempFile in the
            // finally block can remove it.
            if (JaldaLinContext.IsCloudDeployment && CloudPath.IsCloudPath(pdfFilePath))
            {
                var fileExtension = FilePath.GetExtension(pdfFilePath);
                localPdfPath = CloudPath.GetLocalCopy(pdfFilePath, fileExtension, context: null);
                args = new CheckPdfTypePyArguments { SourceFilePath = localPdfPath };
                args.PathsToDelete.Add(localPdfPath);
            }
            else
            {
                args = new CheckPdfTypePyArguments { SourceFilePath = localPdfPath };
            }

            args.CreateArguments(null);

            var cleanMessage = pythonRunner.RunProcess(args);
            
            // Empty or whitespace output is treated as a failure, and the catch block below wraps
            // it like every other error.
            if (string.IsNullOrWhiteSpace(cleanMessage))
                throw new InvalidOperationException("Python process returned no output.");

            // Check that start/end markers exist
            if (!cleanMessage.Contains("Execution started") || !cleanMessage.Contains("Execution completed"))
                throw new InvalidOperationException($"Unexpected output: {cleanMessage}");

            // Extract "PDF_TYPE_RESULT: Scanned" or "PDF_TYPE_RESULT: Digital"
            var match = Regex.Match(cleanMessage, @"PDF_TYPE_RESULT:\s*(\w+)", RegexOptions.IgnoreCase);
            // The pattern is case-insensitive and captures the first word after the marker, so
            // "pdf_type_result:   Digital" yields "Digital".
            if (!match.Success)
                throw new InvalidOperationException("PDF_TYPE_RESULT not found in output.");

            // Only the word "Scanned", in any letter case, gives true. "Digital" or any other
            // captured word gives false.
            var pdfType = match.Groups[1].Value;

            return string.Equals(pdfType, "Scanned", StringComparison.OrdinalIgnoreCase);
        }
        catch (Exception e)
        {
            // Every exception is rethrown as a plain Exception, including the
            // InvalidOperationExceptions raised above. Its message is prefixed and the original is
            // kept as the inner exception.
            throw new Exception($"Error checking if PDF is scanned: {e.Message}", e);
        }
        finally
        {
            // This runs whether the method returns or throws, so the temporary local copy
            // registered above is deleted in both cases.
            args?.DeleteTempFile();  
        }
    }

    [Function("Checks the syntax of ATL script",
        ReturnDescription =
        "Item1 returns true if syntax is correct, false otherwise. Item2 contains the syntax error, if found.")]
    [Category("QA")]
    [Parameter("ATL Script text", "Script text to parse")]
    public static (bool isSyntaxCorrect, string syntaxError) ParseAtlScript(string scriptText)
    {
        // Null, empty or whitespace-only text is rejected without running the parser.
        if (string.IsNullOrWhiteSpace(scriptText) || string.IsNullOrEmpty(scriptText))
            return (false, Strings.TheScriptIsEmpty);

        var script = new AtlScriptParser(scriptText).ParseScript();
        var messages = script.Messages;

        // Any parser message means failure, and the messages are joined with ", ". For example,
        // messages "A" and "B" give (false, "A, B").
        return !messages.Any() ? (true, Strings.NoSyntaxErrorsFound) : (false, string.Join(", ", messages.Select(item => item.Message)));
    }
    
    [Function("Checks the syntax and semantics of ATL script",
        ReturnDescription = "Item1 returns true if script is successfully, false otherwise. Item2 contains the syntax and semantic errors, if found.")]
    [Category("QA")]
    [Parameter("ATL Script text", "Script text to compile.")]
    [Parameter("Project path", "Project Path that contains the shared sources.")]
    public static (bool isSyntaxCorrect, string syntaxError) CompileAtlScript(string scriptText, string projectPath)
    {
        if (string.IsNullOrWhiteSpace(scriptText))
            return (false, Strings.TheScriptIsEmpty);

        if (string.IsNullOrWhiteSpace(projectPath))
            return (false, Strings.ProjectPathMustBeProvidedToCompileTheScript);

        // The archive and the shared-items dependency tracker let the script be checked against
        // the project. GetSharedItemsProvider is not called when ProjectController is null, and
        // the tracker then receives null.
        var archive = LorlaviaArchive.Create(projectPath);

        var dependencyTracker = new DependencyTracker(JaldaLinContext.ProjectController?.GetSharedItemsProvider());
        var atlScriptInfo = new AtlScriptInfo(new StringReader(scriptText), archive, dependencyTracker);

        // Messages from the script built by AtlScriptInfo are reported as syntax or semantic
        // errors using the same join as ParseAtlScript.
        var messages = atlScriptInfo.Script.Messages;

        return !messages.Any() ? (true, Strings.NoSyntaxOrSemanticErrorsFound) : (false, string.Join(", ", messages.Select(item => item.Message)));
    }

    [Function("Extracts ATL script from a data prep document",
        ReturnDescription = "Return ATL script from the specified data prep document")]
    [Category("QA")]
    [Parameter("filePath", "File path of dataprep document ")]
    public static (string, string) ExtractAtlScript(string? filePath)
    {
        if (string.IsNullOrWhiteSpace(filePath))
            return (string.Empty, Strings.FilePathIsEmpty);

        try
        {
            var persister = new DataprepPersister();
            var dataprepDocument = persister.LoadXmlFromFile(filePath);

            // On success the first item is the document's Query.
            return (dataprepDocument.Query, "Successfully extracted AtlScript.");
        }
        catch (Exception ex)
        {
            // On failure the first item is the input path, not a script, so callers have to read
            // the second item to tell the two outcomes apart.
            return (filePath, ex.Message);
        }
    }
    
    [Function("Checks double parsing of ATL Script",
        ReturnDescription = "Item1 returns true if scripts are equal, false otherwise. Item2 contains if parsing is successful, and displays whether the script is equal or not.")]
    [Category("QA")]
    [Parameter("ATL Script text", "Script text to double parse")]
    public static (bool, string) DoubleParseAtlScript(string scriptText)
    {
        if (string.IsNullOrWhiteSpace(scriptText))
            return (false, Strings.TheScriptIsEmpty);

        var script = new AtlScriptParser(scriptText).ParseScript();

        // The round trip is only attempted for a script that parses without messages.
        if (script.Messages.Any())
            return (false, Strings.SyntaxErrorsWereFoundInTheScript);

        // Text is regenerated from the first tree and parsed again. AstComparer then compares the
        // two trees, so the check fails when the generated text does not reproduce the same
        // structure.
        var parsedText = script.GetGeneratedText();

        var secondScript = new AtlScriptParser(parsedText).ParseScript();

        var isEqual = AstComparer.AreScriptsEqual(script, secondScript);

        var result = isEqual ? "equal" : "different";

        return (isEqual, $"Scripts are {result} after double parsing.");
    }
}
