using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.PromptBuilder;

namespace Selmerel.DataTransfer;

/// <summary>
/// Prompt Agent document that enhances AiTemplateDocument with advanced features:
/// 1. Ability to write Python code
/// 2. TemplateType defaults to "agent"
/// </summary>
public class PromptAgentDocument : AiTemplateDocument 
{
    public PromptAgentDocument()
    {
        // The type is set before the defaults, and the setter maps an unset value to Agent.
        TemplateType = AiTemplateType.Agent;
        InitializeAdvancedProperties();
    }

    public PromptAgentDocument(string systemPrompt) : base(systemPrompt)
    {
        TemplateType = AiTemplateType.Agent;
        InitializeAdvancedProperties();
    }

    private void InitializeAdvancedProperties()
    {
        // These defaults overwrite any text or code the base constructor set, including for the
        // system-prompt overload.
        Template.Text = AiTemplate.DefaultTemplateText;
        Template.PythonCode = AiTemplate.DefaultPythonCode;
        Template.PythonMethodName = "run";
    }

    /// <summary>
    /// Override TemplateType to always default to "agent" 
    /// </summary>
    public override AiTemplateType TemplateType 
    {
        get => Template.TemplateType;
        // Assigning the enum default stores Agent, so this document never holds the unset value.
        set 
        {
            // An unset type falls back to Agent
            if (value == default(AiTemplateType))
                Template.TemplateType = AiTemplateType.Agent;
            else
                Template.TemplateType = value;
        }
    } 

    public override Selmerel.Persistence.IObjectPersister CreatePersister(IProjectContext repository = null)
    {
        return new PromptAgentDocumentPersister(repository);
    }
}
