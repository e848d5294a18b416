/*
 * Code-behind for the tool selection step, which also runs the final stage of agent creation. A
 * click on a tool item runs the wizard's tool command. Continue advances the wizard, then loads a
 * template, fills in the chosen functions and a server-generated system prompt, opens the result
 * as a new IDE document, and closes the wizard. The route depends on the context's agent type and,
 * for non-custom agents, on the selected template file's extension: flow files become AI flow
 * documents and agent files become AI template documents. Errors are shown in an error box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Selmerel.Core;
using Selmerel.BaseControls;
using Selmerel.TransferFlowUI.AI.AgentCreation.Models;
using Selmerel.TransferFlowUI.AI.AgentCreation.ViewModels;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Dataflow;
using Selmerel.IDE;
using Selmerel.DataTransfer.AIFeatures.AiAgent.Nodes;
using Selmerel.DataTransfer;
using Selmerel.Persistence;
using Selmerel.WindowsControls;
using Application = System.Windows.Application;

namespace Selmerel.TransferFlowUI.AI.AgentCreation.Views;

public partial class SelectToolsView : BaseUserControlWPF
{
    public SelectToolsView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Runs SelectToolCommand with the ToolModel bound to the clicked border; clicks on other
    /// elements, or made without the wizard view model, are ignored.
    /// </summary>
    private void ToolItem_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        if (sender is Border border)
        {
            if (border.DataContext is ToolModel tool)
            {
                if (DataContext is AgentCreationWizardViewModel viewModel)
                {
                    viewModel.SelectToolCommand.Execute(tool);
                }
            }
        }
    }

    /// <summary>
    /// As an async void event handler, it relies on this try block to keep failures in the awaited
    /// steps from escaping to the dispatcher; they are shown in an error box instead.
    /// </summary>
    private async void ContinueButton_Click(object sender, RoutedEventArgs e)
    {
        var viewModelObj = DataContext;
        if (viewModelObj is AgentCreationWizardViewModel viewModel)
        {
            try
            {
                // First execute the normal next step
                viewModel.NextStepCommand.Execute(null);

                // Then start the template generation process
                await Task.Delay(100); // Small delay to ensure UI updates first
                // Generation reads the shared Context that earlier wizard steps filled in: agent
                // type, selected template, functions and task description.
                await ProcessTemplateGeneration(viewModel.Context);
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex, $"Error during template generation: {ex.Message}");
            }
        }
    }

    /// <summary>
    /// Chooses how to build the document and calls CloseWizard on every exit path, including
    /// missing files, unsupported extensions and exceptions. The wizard is therefore dismissed
    /// whether or not a document was opened.
    /// </summary>
    private async Task ProcessTemplateGeneration(Models.AgentCreationContext context)
    {
        try
        {
            // Waits a further second before loading, on top of the 100 ms delay in
            // ContinueButton_Click.
            await Task.Delay(1000);
            // Create a new AI Template based on the selected template
            if (context.SelectedAgentType == AgentType.Custom)
            {
                // Custom agents ignore any selected template and always start from the bundled
                // empty flow.
                await GenerateCustomAiFlowDocument(context);
                await CloseWizard();
                return; // Exit after handling custom agent type
            }

            // Use the SelectedTemplateModel directly which has the correct file path
            var templatePath = context.SelectedTemplateModel.FilePath;

            // A missing template file is reported, and the wizard is closed without opening a
            // document.
            if (!await FilePath.FileExistsAsync(templatePath, null))
            {
                InfoBoxWPF.ShowError($"File: {templatePath} does not exist");
                await CloseWizard();
                return;
            }

            // Lowercased so the comparisons below do not depend on how the file name's extension
            // is capitalized.
            var fileExt = FilePath.GetExtension(templatePath).ToLowerInvariant();

            // Both flow extensions, AstFlow and Aif, are loaded the same way, as AI flow
            // documents.
            if (fileExt == FileType.AstFlow.GetExtention())
            {
                await GenerateAiFlowDocument(templatePath, context);
            }
            else if (fileExt == FileType.Aif.GetExtention())
            {
                await GenerateAiFlowDocument(templatePath, context);
            }
            else if (fileExt == FileType.Agnt.GetExtention())
            {
                // Agnt files are XML-serialized template documents and open in the template editor
                // instead.
                await GenerateAiTemplateDocument(templatePath, context);
            }
            else
            {
                InfoBoxWPF.ShowError($"Unsupported file extension: {fileExt}");
                await CloseWizard();
                return;
            }

            // The generator methods catch their own exceptions, so this close also runs after a
            // generation error they have already reported.
            await CloseWizard();
        }
        catch (Exception ex)
        {
            // Reached only by failures outside the generator methods, such as a null
            // SelectedTemplateModel or a file check that throws.
            InfoBoxWPF.ShowError(ex, $"Error creating AI template: {ex.Message}");
            await CloseWizard();
        }
    }

    /// <summary>
    /// Loads a flow template and edits its first LLM-call node and its first state node. The LLM
    /// call's function list is replaced with the context's functions. The state node's system
    /// prompt is replaced by the server's revision of it against the task description. The flow
    /// then opens in a new AI flow window, which is refreshed. A null load returns without opening
    /// anything.
    /// </summary>
    private async Task GenerateAiFlowDocument(string templatePath, AgentCreationContext context)
    {
        try
        {
            var document = new AiFlowPersister(null, false, null).LoadXmlFromFile(templatePath);

            if (document == null)
            {
                return;
            }
            document.UserInfo = UserInfo.CurrentUser;
            var llmCallNode = document.ItemDatas.OfType<AiFlowItemDataLlmCall>().FirstOrDefault();
            if (llmCallNode?.Template != null)
            {
                llmCallNode.Template.Functions.Clear();
                llmCallNode.Template.Functions.AddRange(context.Functions);
            }
            var dataStateItem = document.ItemDatas.OfType<AiFlowItemDataState>().FirstOrDefault();

            // The revised prompt is assigned exactly as returned, so whatever the server sends
            // replaces the original prompt.
            if (dataStateItem?.Template != null)
            {
                var promptModel = new GenerateRevisedPromptModel()
                {
                    updatedPrompt = context.TaskDescription,
                    originalPrompt = dataStateItem.Template.SystemPrompt
                };

                var generatedPrompt = await JaldaLinContext.Client.Servers.CurrentAsync.GenerateRevisedPrompt(promptModel);
                dataStateItem.Template.SystemPrompt = generatedPrompt;
            }

            ((DocumentWindowAiFlowWpf)IdeManager.Instance.CreateNewFileDocument("DocumentWindowAiFlowWpf", document)).Refresh();
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(ex, $"Error generating AI flow document: {ex.Message}");
        }
    }

    /// <summary>
    /// Deserializes an agent template file, updates its system prompt and functions from the
    /// context, and opens it in the AI template editor. A file with no Template returns without
    /// opening anything.
    /// </summary>
    private async Task GenerateAiTemplateDocument(string templatePath, AgentCreationContext context)
    {
        try
        {
            // Load the template document
            var aiTemplateDocument = XmlConverter.XmlFileToClassObject<AiTemplateDocument>(templatePath);

            if (aiTemplateDocument?.Template == null)
            {
                return;
            }

            // Update the template with user's custom prompt
            if (aiTemplateDocument?.Template != null)
            {
                // originalPrompt is kept on the model so it can serve as the fallback below.
                var promptModel = new GenerateRevisedPromptModel()
                {
                    updatedPrompt = context.TaskDescription,
                    originalPrompt = aiTemplateDocument?.Template.SystemPrompt
                };
                var generatedPrompt = await JaldaLinContext.Client.Servers.CurrentAsync.GenerateRevisedPrompt(promptModel);
                // A blank server reply keeps the original prompt; for example, an original of
                // "Summarize invoices" with a whitespace-only reply stays "Summarize invoices".
                // The ?? string.Empty below keeps SystemPrompt non-null even when the original was
                // null.
                if (string.IsNullOrWhiteSpace(generatedPrompt))
                {
                    generatedPrompt = promptModel.originalPrompt;
                }
                aiTemplateDocument.Template.SystemPrompt = generatedPrompt ?? string.Empty; 
                
                // Update the function references
                aiTemplateDocument?.Template.Functions.Clear();
                // Functions is cleared first, so the template ends up with exactly the context's
                // functions rather than the context's functions appended to its earlier ones.
                aiTemplateDocument?.Template.Functions.AddRange(context.Functions);
            }

            // Open the template in AI Template Editor
            IdeManager.Instance.CreateNewFileDocument("DocumentWindowAiTemplate", aiTemplateDocument);
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(ex, $"Error generating AI template document: {ex.Message}");
        }
    }

    /// <summary>
    /// Builds a custom agent from the bundled Simple_Empty_flow.AI file. Unlike the template paths,
    /// it generates the state node's system prompt from scratch, using the task description and a
    /// text summary of the selected tools, instead of revising an existing prompt.
    /// </summary>
    private async Task GenerateCustomAiFlowDocument(Models.AgentCreationContext context)
    {
        try
        {
            var relativeFilePath = FilePath.Combine(new[] { "Resources", "DefaultAgentTemplates", "Simple_Empty_flow.AI" });
            // The resource path is resolved against the application's base directory, so it does
            // not depend on the current working directory.
            var templateFilePath = FilePath.Combine(AppDomain.CurrentDomain.BaseDirectory, relativeFilePath);
            // Reports the missing file and closes the wizard here before returning.
            if (!await FilePath.FileExistsAsync(templateFilePath, null))
            {
                InfoBoxWPF.ShowError($"File: {templateFilePath} does not exist");
                await CloseWizard();
                return;
            }

            var document = new AiFlowPersister(null, false, null).LoadXmlFromFile(templateFilePath);
            if (document == null)
            {
                return;
            }
            document.UserInfo = UserInfo.CurrentUser;

            // Get the LLM call node configuration
            var llmCallNode = document.ItemDatas.OfType<AiFlowItemDataLlmCall>().FirstOrDefault();
            // Functions are replaced as in the template paths, so the flow's LLM call uses only
            // the functions chosen in the wizard.
            if (llmCallNode?.Template != null)
            {
                llmCallNode.Template.Functions.Clear();
                llmCallNode.Template.Functions.AddRange(context.Functions);
            }

            // Get the data state node configuration
            var dataStateItem = document.ItemDatas.OfType<AiFlowItemDataState>().FirstOrDefault();

            if (dataStateItem != null)
            {
                if (dataStateItem?.Template != null)
                {
                    // Pass the description to the API to generate an appropriate system prompt
                    var promptModel = new GeneratePromptModel
                    {
                        Tools = CreateSelectedToolSummary(context),
                        Description = context.TaskDescription
                    };

                    var generatedPrompt = await JaldaLinContext.Client.Servers.CurrentAsync.GeneratePrompt(promptModel);
                    // A blank reply falls back to the flow's existing system prompt, and a null
                    // result to an empty string.
                    if (string.IsNullOrWhiteSpace(generatedPrompt))
                    {
                        generatedPrompt = dataStateItem?.Template.SystemPrompt;
                    }

                    dataStateItem.Template.SystemPrompt = generatedPrompt ?? string.Empty;
                }
               
            }

            ((DocumentWindowAiFlowWpf)IdeManager.Instance.CreateNewFileDocument("DocumentWindowAiFlowWpf", document)).Refresh();
        }
        catch (Exception ex)
        {
            // Errors are reported here, and the caller still closes the wizard afterwards.
            InfoBoxWPF.ShowError(ex);
        }
    }
    
    /// <summary>
    /// Builds the plain-text tool list sent with GeneratePrompt. For example, tools A and B with
    /// functions f1, f2 and f3 give the header, "- Total Tools: 2", "- Total Tool Functions: 3",
    /// then a Tools section listing A and B and a Tool Functions section listing f1 to f3, each on
    /// its own line.
    /// </summary>
    private string CreateSelectedToolSummary(AgentCreationContext context)
    {
        // An empty function list returns this fixed message even when tools are selected. A null
        // SelectedFunctions makes the comparison false, so the full summary is built and reports 0
        // functions.
        if (context.SelectedFunctions?.Count == 0)
            return "No tools or functions selected.";

        var summary = $"Selected Tools:\n";
        summary += $"- Total Tools: {context.SelectedTools?.Count ?? 0}\n";
        summary += $"- Total Tool Functions: {context.SelectedFunctions?.Count ?? 0}\n";

        if (context.SelectedTools?.Any() == true)
        {
            summary += $"Tools:\n";
            foreach (var tool in context.SelectedTools)
            {
                summary += $"  - {tool.Name}\n";
            }
        }

        if (context.SelectedFunctions?.Any() == true)
        {
            summary += $"Tool Functions:\n";
            foreach (var function in context.SelectedFunctions)
            {
                summary += $"  - {function.Name}\n";
            }
        }

        return summary;
    }

    /// <summary>
    /// Finds the first open AgentCreationWizard window and runs its view model's close command. If
    /// no such window is open, or its DataContext is another type, nothing happens.
    /// </summary>
    private async Task CloseWizard()
    {
        try
        {
            // Find and close the wizard window
            var wizardWindow = Application.Current.Windows.OfType<AgentCreationWizard>().FirstOrDefault();
            if (wizardWindow?.DataContext is AgentCreationWizardViewModel viewModel)
            {
                // Runs the command through the application dispatcher so it executes on the UI
                // thread that owns the window.
                await Application.Current.Dispatcher.InvokeAsync(() =>
                {
                    viewModel.CloseWizardCommand.Execute(null);
                });

            }
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(ex, $"Error closing wizard: {ex.Message}");
        }
    }
}
