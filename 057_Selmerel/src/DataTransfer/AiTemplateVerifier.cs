/*
 * Checks an AiTemplateDocument and records problems as errors on the DocumentVerifier base. The
 * only check is that the template's optional Python code parses. Verify is virtual so subclasses
 * can run this check first and then add their own.
 */
using Selmerel.Core.AI.Tools;
using Selmerel.Transfer;
using Selmerel.Transfer.PromptBuilder;
using Selmerel.Transfer.AiAgent;

namespace Selmerel.DataTransfer;

public class AiTemplateVerifier : DocumentVerifier {
    protected readonly AiTemplateDocument _document;

    public AiTemplateVerifier(AiTemplateDocument document) : base(null)
    {
        _document = document;
    }

    public virtual void Verify()
    {
        VerifyPythonCode();
    }

    protected virtual void VerifyPythonCode()
    {
        var template = _document.Template;

        if (string.IsNullOrWhiteSpace(template.PythonCode))
        {
            // Python code is optional
            return;
        }

        try
        {
            // The run settings carry the code with the template's method name as entry point; the
            // helper returns non-empty text only when it finds syntax errors.
            var runSettings = PythonRunSettings.CreateAiAgentRunSettings(template.PythonCode);
            runSettings.EntryPoint = template.PythonMethodName;
            
            var syntaxErrors = PythonCodeHelpers.VerifyPythonSyntax(runSettings);
            if (!string.IsNullOrEmpty(syntaxErrors))
            {
                AddError("PythonCode", "Python syntax error: {0}", syntaxErrors);
            }
        }
        catch (Exception ex)
        {
            // A failure while building settings or checking becomes one PythonCode error instead
            // of escaping Verify.
            AddError("PythonCode", "Python validation failed: {0}", ex.Message);
        }
    }
}
