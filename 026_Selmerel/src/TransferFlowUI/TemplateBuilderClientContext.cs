/*
 * Exposes template-building operations as MCP tool methods that an AI client calls to create and
 * open `.atem` template files in the IDE, and to edit the prompt template, versions, LLM entries,
 * tests and tool lists of a template document, or to run evaluations. Most tools first resolve the
 * document through GetDocument, which asks the IDE to open the path and then finds the template
 * window with exactly that file path. They then run name-format and existence checks in a fixed
 * order, and the first check that fails returns its message. Only after every check passes is the
 * change handed to the AiTemplateDocument. Errors come back as McpToolResponse objects with
 * Success false, built either inline, by BuildErrorResponse, or with a "Failed to ..." prefix in
 * the LLM tools.
 */
using Selmerel.Core.AI.MCP.Attributes;
using Selmerel.Core;
using Selmerel.Core.AI.MCP;
using Selmerel.DataTransfer;
using Selmerel.DataTransfer.IDE;
using Selmerel.IDE;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.PromptBuilder;
using Selmerel.TransferControls;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace Selmerel.TransferFlowUI;

public class TemplateBuilderClientContext : AiClientContext, ITemplateBuilderClientContext
{
    /// <summary>
    /// Extends the inherited category path, so a base category "X" becomes "X.Template Builder".
    /// </summary>
    public override string Category => base.Category + ".Template Builder";

    /// <summary>
    /// Re-queried on every access: it returns the first open template window in the IDE's document
    /// order, whatever its path, or null when no template window is open. The name checks below use
    /// it only as a guard for whether any template window exists.
    /// </summary>
    private DocumentWindowAiTemplate CurrentWindow => 
        IdeManager.Instance.GetDocuments().FirstOrDefault(item => item is DocumentWindowAiTemplate) as DocumentWindowAiTemplate;

    /// <summary>
    /// Because GetDocument throws when no window matches, a missing document normally surfaces as
    /// an exception caught by the calling tool's handler. The null branch here only returns a
    /// failure response if GetDocument returns null.
    /// </summary>
    private Selmerel.Core.AI.MCP.McpToolResponse ValidateDocumentOpen(string templateFilePath)
    {
        var documentWindow = GetDocument(templateFilePath);
        if (documentWindow == null)
        {
            return new Selmerel.Core.AI.MCP.McpToolResponse
            {
                Success = false,
                ErrorMessage = "Template Document is not currently open!"
            };
        }
        return new Selmerel.Core.AI.MCP.McpToolResponse
        {
            Success = true
        };
    }
    
    /// <summary>
    /// Accepts one or more ASCII letters, digits, underscores or hyphens and nothing else. For
    /// example "v2_draft" and "baseline-1" pass, while "v 2", "v2.1" and empty or whitespace-only
    /// names fail.
    /// </summary>
    private bool IsValidName(string name)
    {
        if (string.IsNullOrWhiteSpace(name))
            return false;

        return System.Text.RegularExpressions.Regex.IsMatch(name, @"^[a-zA-Z0-9_-]+$");
    }

    /// <summary>
    /// Returns true when no template window is open at all; otherwise it returns true only if no
    /// version of the given document has the same name ignoring case. For example, with an existing
    /// "Draft", the name "draft" counts as taken.
    /// </summary>
    private bool IsVersionNameUnique(AiTemplateDocument document, string versionName)
    {
        var documentWindow = CurrentWindow;

        return documentWindow?.AiTemplateDocument is null || 
            !document.GetVersions().Any(v => v.VersionName.Equals(versionName, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// Same rule as for versions, applied to test names: true when no template window is open,
    /// otherwise true only if no test matches the name case-insensitively.
    /// </summary>
    private bool IsTestNameUnique(AiTemplateDocument document, string testName)
    {
        var documentWindow = CurrentWindow;

        return documentWindow?.AiTemplateDocument is null ||
            !document.GetTests().Any(t => t.Name.Equals(testName, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// The inverse guard to the uniqueness checks: it returns false whenever no template window is
    /// open, so existence can only be confirmed while some template window is present.
    /// </summary>
    private bool DoesTestExist(AiTemplateDocument document, string testName)
    {
        var documentWindow = CurrentWindow;

        return documentWindow?.AiTemplateDocument is not null &&
            document.GetTests().Any(t => t.Name.Equals(testName, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// Case-insensitive lookup of a version by name. "DRAFT" finds "Draft", and the result is false
    /// when no template window is open.
    /// </summary>
    private bool DoesVersionExist(AiTemplateDocument document, string versionName)
    {
        var documentWindow = CurrentWindow;

        return documentWindow?.AiTemplateDocument is not null &&
            document.GetVersions().Any(v => v.VersionName.Equals(versionName, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// Only plain substring checks are made and the code is not parsed. Any text containing both
    /// "def build_prompt" and "TemplateParams" passes, even inside a comment, while code that names
    /// the function differently fails.
    /// </summary>
    private Selmerel.Core.AI.MCP.McpToolResponse ValidateResolutionCode(string resolutionCode)
    {
        if (string.IsNullOrWhiteSpace(resolutionCode))
        {
            return new Selmerel.Core.AI.MCP.McpToolResponse
            {
                Success = false,
                ErrorMessage = "Resolution code cannot be empty."
            };
        }

        if (!resolutionCode.Contains("def build_prompt") ||
            !resolutionCode.Contains("TemplateParams"))
        {
            return new Selmerel.Core.AI.MCP.McpToolResponse
            {
                Success = false,
                ErrorMessage = "Resolution code must contain a build_prompt function that returns TemplateParams."
            };
        }

        return new Selmerel.Core.AI.MCP.McpToolResponse { Success = true };
    }

    /// <summary>
    /// Every tool that takes a path starts here. OpenFile is called first so that a template not
    /// yet open gets a window. The lookup then compares FilePath with ordinary string equality, so
    /// a path differing only in case or separators finds no window and leads to the exception
    /// below.
    /// </summary>
    private AiTemplateDocument GetDocument(string filePath)
    {
        // Create/Open document and make it the active one
        IdeManager.Instance.ProjectController.OpenFile(filePath);

        var aiTemplateWindow = IdeManager.Instance.GetDocuments()
                                          .OfType<DocumentWindowAiTemplate>()
                                          .FirstOrDefault(d => d.FilePath == filePath);

        var aiTemplateDocument = aiTemplateWindow?.AiTemplateDocument;
        // The tools catch this exception and turn it into an error response, so callers see "No
        // active template document found." instead of a crash.
        if (aiTemplateDocument == null)
            throw new InvalidOperationException("No active template document found.");
        return aiTemplateDocument;
    }

    /// <summary>
    /// Returns a completed Task because every step is synchronous. Any exception is caught and
    /// wrapped, so the returned task never faults.
    /// </summary>
    [McpTool(readOnly: true, thinking: true)]
    public Task<Selmerel.Core.AI.MCP.McpToolResponse> CreateNewTemplate(string templateFilePath)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(templateFilePath))
            {
                return Task.FromResult(BuildErrorResponse("Template path cannot be empty"));
            }

            // The extension check ignores case, so "Summary.ATEM" is kept as it is, while
            // "prompts/summary" becomes "prompts/summary.atem".
            if (!templateFilePath.EndsWith(".atem", StringComparison.OrdinalIgnoreCase))
            {
                templateFilePath += ".atem";
            }

            // Refusing an existing path keeps CreateAndSaveEmptyDocument from replacing a template
            // already on disk.
            if (File.Exists(templateFilePath))
            {
                return Task.FromResult(BuildErrorResponse($"A template already exists at path: {templateFilePath}"));
            }

            string? directoryPath = Path.GetDirectoryName(templateFilePath);
            // A bare file name has an empty directory part, so no folder is created and the
            // relative path is used as given.
            if (!string.IsNullOrEmpty(directoryPath) && !Directory.Exists(directoryPath))
            {
                Directory.CreateDirectory(directoryPath);
            }

            DocumentTemplateAiTemplate documentTemplateAiTemplate = new DocumentTemplateAiTemplate();

            documentTemplateAiTemplate.CreateAndSaveEmptyDocument(templateFilePath);

            // The template name is the file name without its extension, for example "summary" from
            // "prompts/summary.atem".
            string templateName = Path.GetFileNameWithoutExtension(templateFilePath);

            // The Task returned by OpenTemplateInIDE is not inspected. A failure response from
            // opening still leaves this method reporting success, because the file has already
            // been saved.
            OpenTemplateInIDE(templateFilePath);

            return Task.FromResult(BuildSuccessResponse(new
            {
                filePath = templateFilePath,
                templateName,
                message = $"New template '{templateName}' created, saved, and opened successfully at {templateFilePath}"
            }));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// Only checks that the path is non-empty and exists on disk, then asks the IDE to create a
    /// file document for it and open it. The name in the reply comes from the file name.
    /// </summary>
    [McpTool(readOnly: true, thinking: true)]
    public Task<Selmerel.Core.AI.MCP.McpToolResponse> OpenTemplateInIDE(string templateFilePath)
    {
        try
        {
            if (string.IsNullOrWhiteSpace(templateFilePath))
            {
                return Task.FromResult(BuildErrorResponse("Template path cannot be empty"));
            }

            if (!File.Exists(templateFilePath))
            {
                return Task.FromResult(BuildErrorResponse($"Template file not found at path: {templateFilePath}"));
            }

            string templateName = Path.GetFileNameWithoutExtension(templateFilePath);
            // The second argument is passed as null, so the IDE call gets no value for that
            // parameter.
            IdeManager.Instance.CreateFileDocumentAndOpen(templateFilePath, null);

            return Task.FromResult(BuildSuccessResponse(new
            {
                filePath = templateFilePath,
                templateName,
                message = $"Template '{templateName}' loaded and opened successfully in the IDE from {templateFilePath}"
            }));
        }
        catch (Exception ex)
        {
            return Task.FromResult(BuildErrorResponse(ex));
        }
    }

    /// <summary>
    /// Unlike the other tools, this does not call GetDocument, so it never opens the file. It only
    /// searches windows that are already open. It also has no exception handler, so an exception
    /// from GetFullDescription reaches the caller.
    /// </summary>
    [McpTool(true, true)]
    public Selmerel.Core.AI.MCP.McpToolResponse GetDocumentDescription(string templateFilePath )
    {
        // The match is against the document's Name, not the window's FilePath, so the argument
        // must equal whatever Name holds for the lookup to succeed.
        var documentWindow = IdeManager.Instance.GetDocuments()
            .OfType<DocumentWindowAiTemplate>()
            .FirstOrDefault(d => d.AiTemplateDocument?.Name == templateFilePath);
        if (documentWindow == null)
        {
            return new Selmerel.Core.AI.MCP.McpToolResponse
            {
                Success = false,
                ErrorMessage = "No active window with this filepath found."
            };
        }

        var result = documentWindow.GetFullDescription();
        return new Selmerel.Core.AI.MCP.McpToolResponse
        {
            Success = true,
            Result = result
        };
    }

    /// <summary>
    /// The optional parameters array is copied into a list, or stays null when omitted, before
    /// being handed to ChangePromptTemplate together with the description.
    /// </summary>
    [McpTool(readOnly: true, thinking: true)]
    public Selmerel.Core.AI.MCP.McpToolResponse UpdatePromptTemplate(string templateFilePath, string description, string[]? parameters = null)
    {
        try
        {
            var window = GetDocument(templateFilePath);

            window.ChangePromptTemplate(description, parameters?.ToList());
            
            return new Selmerel.Core.AI.MCP.McpToolResponse
            {
                Success = true,
                Result = "Prompt has been updated successfully. Please move on"
            };
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    [McpTool(true, true)]
    public Selmerel.Core.AI.MCP.McpToolResponse GetCurrentPromptTemplate(string templateFilePath)
    {
        try
        {
            AiTemplateDocument templateDoc = GetDocument(templateFilePath);
            // When the document has no prompt template yet, an empty PromptTemplate is created and
            // stored on the document, so this read also leaves the document with a template.
            templateDoc.CurrentPromptTemplate ??= new PromptTemplate();
            return new Selmerel.Core.AI.MCP.McpToolResponse
            {
                Success = true,
                Result = templateDoc.CurrentPromptTemplate
            };
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    /// <summary>
    /// Two nested handlers split the failures. Errors from GetDocument reach the outer handler and
    /// keep their own message through BuildErrorResponse. Any exception in the validation steps or
    /// in AddVersion is reported with the fixed brace-formatting message.
    /// </summary>
    [McpTool(readOnly: true, thinking: true)]
    public Selmerel.Core.AI.MCP.McpToolResponse AddVersion(string templateFilePath,string versionName, string content)
    {
        try
        {
            var template = GetDocument(templateFilePath);
            try
            {
                // This calls GetDocument a second time, so the IDE is asked to open the file again
                // before the checks continue.
                var validationResult = ValidateDocumentOpen(templateFilePath);
                if (!validationResult.Success)
                    return validationResult;

                if (!IsValidName(versionName))
                {
                    return new Selmerel.Core.AI.MCP.McpToolResponse
                    {
                        Success = false,
                        ErrorMessage = "Invalid version name. Name must contain only alphanumeric characters, underscores, or hyphens."
                    };
                }

                // Uniqueness is checked case-insensitively, so adding "Draft" fails when "draft"
                // exists.
                if (!IsVersionNameUnique(template, versionName))
                {
                    return new Selmerel.Core.AI.MCP.McpToolResponse
                    {
                        Success = false,
                        ErrorMessage = $"A version with name '{versionName}' already exists."
                    };
                }

                if (string.IsNullOrWhiteSpace(content))
                {
                    return new Selmerel.Core.AI.MCP.McpToolResponse
                    {
                        Success = false,
                        ErrorMessage = "Version content cannot be empty."
                    };
                }
                
                // Every check has passed at this point. Whatever exception the document raises
                // while adding the version, the inner handler reports the curly-bracket message.
                template.AddVersion(versionName,content);

                
                return new Selmerel.Core.AI.MCP.McpToolResponse
                {
                    Success = true,
                    Result = "Version added successfully"
                };
            }
            catch(Exception ex)
            {
                return new Selmerel.Core.AI.MCP.McpToolResponse
                {
                    Success = false,
                    ErrorMessage = "Parameters cannot have spaces inside curly brackets and curly brackets if not being used for variables should be escaped by {{ and }}"
                };
            }
            
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    /// <summary>
    /// Checks run in this order: name format, then existence (case-insensitive), then non-empty
    /// content. As in AddVersion, any exception after the document is found produces the
    /// brace-formatting message.
    /// </summary>
    [McpTool(readOnly: true, thinking: true)]
    public Selmerel.Core.AI.MCP.McpToolResponse UpdateVersion(string templateFilePath,string versionName, string content)
    {
        try
        {
            var template = GetDocument(templateFilePath);
            try
            {
                if (!IsValidName(versionName))
                {
                    return new Selmerel.Core.AI.MCP.McpToolResponse
                    {
                        Success = false,
                        ErrorMessage = "Invalid version name. Name must contain only alphanumeric characters, underscores, or hyphens."
                    };
                }

                if (!DoesVersionExist(template, versionName))
                {
                    return new Selmerel.Core.AI.MCP.McpToolResponse
                    {
                        Success = false,
                        ErrorMessage = $"Version with name '{versionName}' does not exist."
                    };
                }

                if (string.IsNullOrWhiteSpace(content))
                {
                    return new Selmerel.Core.AI.MCP.McpToolResponse
                    {
                        Success = false,
                        ErrorMessage = "Version content cannot be empty."
                    };
                }
                template.UpdateVersion(versionName,content);
                return new Selmerel.Core.AI.MCP.McpToolResponse
                {
                    Success = true,
                    Result = "Version updated successfully"
                };
            }
            catch (Exception ex)
            {
                return new Selmerel.Core.AI.MCP.McpToolResponse
                {
                    Success = false,
                    ErrorMessage = "Parameters cannot have spaces inside curly brackets and curly brackets if not being used for variables should be escaped by {{ and }}"
                };
            }
            
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    /// <summary>
    /// Deletion is refused in four cases, checked in order: the name is invalid, the name is
    /// unknown, only one version remains, or the name is the selected version. Keeping the last and
    /// the selected versions means the document always has a version to show.
    /// </summary>
    [McpTool(readOnly: true, thinking: true)]
    public Selmerel.Core.AI.MCP.McpToolResponse DeleteVersion(string templateFilePath,string versionName)
    {
        try
        {
            var template = GetDocument(templateFilePath);
            if (!IsValidName(versionName))
            {
                return new Selmerel.Core.AI.MCP.McpToolResponse
                {
                    Success = false,
                    ErrorMessage = "Invalid version name. Name must contain only alphanumeric characters, underscores, or hyphens."
                };
            }

            if (!DoesVersionExist(template, versionName))
            {
                return new Selmerel.Core.AI.MCP.McpToolResponse
                {
                    Success = false,
                    ErrorMessage = $"Version with name '{versionName}' does not exist."
                };
            }
            var versions = template.GetVersions();
            // A null or single-item list stops the deletion. With two versions, deleting the
            // unselected one leaves exactly one.
            if (versions == null || versions.Count <= 1)
            {
                return new Selmerel.Core.AI.MCP.McpToolResponse
                {
                    Success = false,
                    ErrorMessage = "Cannot delete the last version from the template."
                };
            }

            // A null selected version compares as not-equal via the "== true" test, so deletion
            // then proceeds.
            if (template.GetSelectedVersion()?.VersionName.Equals(versionName, StringComparison.OrdinalIgnoreCase) == true)
            {
                return new Selmerel.Core.AI.MCP.McpToolResponse
                {
                    Success = false,
                    ErrorMessage = "Cannot delete the currently selected version. Please select a different version first."
                };
            }
            
            template.RemoveVersion(versionName);
            return new Selmerel.Core.AI.MCP.McpToolResponse
            {
                Success = true,
                Result = "Version deleted successfully"
            };
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    /// <summary>
    /// Same character rule as IsValidName, applied to LLM entry names. For example "gpt_main"
    /// passes and "main model" fails.
    /// </summary>
    private bool IsValidLlmName(string llmName)
    {
        if (string.IsNullOrWhiteSpace(llmName))
            return false;

        return System.Text.RegularExpressions.Regex.IsMatch(llmName, @"^[a-zA-Z0-9_-]+$");
    }

    private Selmerel.Core.AI.MCP.McpToolResponse ValidateLlmProperties(LlmProperties properties)
    {
        if (properties is null)
            return new Selmerel.Core.AI.MCP.McpToolResponse { Success = true };
        
        return new Selmerel.Core.AI.MCP.McpToolResponse { Success = true };
    }

    /// <summary>
    /// Mirrors IsVersionNameUnique: true when no template window is open, otherwise true only if no
    /// LLM entry of the document shares the name ignoring case.
    /// </summary>
    private bool IsLlmNameUnique(AiTemplateDocument document, string llmName)
    {
        var documentWindow = CurrentWindow;

        return documentWindow?.AiTemplateDocument is null || 
            !document.GetLlms().Any(llm => llm.Name.Equals(llmName, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// The properties may be omitted and are then passed to AddLlm as null. Unlike the version and
    /// test tools, exceptions are reported as "Failed to add LLM:" followed by the exception
    /// message.
    /// </summary>
    [McpTool(readOnly: true, thinking: true)]
    public Selmerel.Core.AI.MCP.McpToolResponse AddLlm(string templateFilePath,string llmName, LlmProperties properties = null)
    {
        try
        {
            var template = GetDocument(templateFilePath);
            if (!IsValidLlmName(llmName))
            {
                return new Selmerel.Core.AI.MCP.McpToolResponse
                {
                    Success = false,
                    ErrorMessage = "Invalid LLM name. Name must contain only alphanumeric characters, underscores, or hyphens."
                };
            }

            if (!IsLlmNameUnique(template, llmName))
            {
                return new Selmerel.Core.AI.MCP.McpToolResponse
                {
                    Success = false,
                    ErrorMessage = $"An LLM with name '{llmName}' already exists."
                };
            }

            // The properties check runs after the name checks, so a bad name is reported first.
            var validationResult = ValidateLlmProperties(properties);
            if (!validationResult.Success)
                return validationResult;

            template.AddLlm(llmName, properties);
            return new Selmerel.Core.AI.MCP.McpToolResponse
            {
                Success = true,
                Result = "LLM added successfully"
            };
        }
        catch (Exception ex)
        {
            return new Selmerel.Core.AI.MCP.McpToolResponse
            {
                Success = false,
                ErrorMessage = $"Failed to add LLM: {ex.Message}"
            };
        }
    }

    /// <summary>
    /// The LLM lookup is done inline with the same case-insensitive comparison as the helpers. It
    /// does not depend on any template window being open.
    /// </summary>
    [McpTool(readOnly: true, thinking: true)]
    public Selmerel.Core.AI.MCP.McpToolResponse UpdateLlm(string templateFilePath,string llmName, LlmProperties properties = null)
    {
        try
        {
            var template = GetDocument(templateFilePath);
            if (!IsValidLlmName(llmName))
            {
                return new Selmerel.Core.AI.MCP.McpToolResponse
                {
                    Success = false,
                    ErrorMessage = "Invalid LLM name. Name must contain only alphanumeric characters, underscores, or hyphens."
                };
            }

            // Properties are checked before the existence lookup, so a properties failure would be
            // reported even for an unknown name.
            var validationResult = ValidateLlmProperties(properties);
            if (!validationResult.Success)
                return validationResult;

            var llm = template.GetLlms().FirstOrDefault(l => 
                l.Name.Equals(llmName, StringComparison.OrdinalIgnoreCase));

            if (llm == null)
            {
                return new Selmerel.Core.AI.MCP.McpToolResponse
                {
                    Success = false,
                    ErrorMessage = $"LLM with name '{llmName}' does not exist."
                };
            }

            template.UpdateLlm(llmName, properties);
            return new Selmerel.Core.AI.MCP.McpToolResponse
            {
                Success = true,
                Result = "LLM updated successfully"
            };
        }
        catch (Exception ex)
        {
            return new Selmerel.Core.AI.MCP.McpToolResponse
            {
                Success = false,
                ErrorMessage = $"Failed to update LLM: {ex.Message}"
            };
        }
    }

    /// <summary>
    /// The order of checks is: name format, existence, not the last entry, not the selected entry.
    /// Only when all pass is the entry removed, so the template keeps at least one LLM.
    /// </summary>
    [McpTool(readOnly: true, thinking: true)]
    public Selmerel.Core.AI.MCP.McpToolResponse RemoveLlm(string templateFilePath, string llmName)
    {
        try
        {
            var template = GetDocument(templateFilePath);
            if (!IsValidLlmName(llmName))
            {
                return new Selmerel.Core.AI.MCP.McpToolResponse
                {
                    Success = false,
                    ErrorMessage = "Invalid LLM name. Name must contain only alphanumeric characters, underscores, or hyphens."
                };
            }

            var llms = template.GetLlms();
            var llm = llms.FirstOrDefault(l => 
                l.Name.Equals(llmName, StringComparison.OrdinalIgnoreCase));

            if (llm == null)
            {
                return new Selmerel.Core.AI.MCP.McpToolResponse
                {
                    Success = false,
                    ErrorMessage = $"LLM with name '{llmName}' does not exist."
                };
            }

            // This count is taken from the same list used for the lookup. An existing match
            // therefore means Count is at least 1, and exactly 1 means it is the last entry.
            if (llms.Count == 1)
            {
                return new Selmerel.Core.AI.MCP.McpToolResponse
                {
                    Success = false,
                    ErrorMessage = "Cannot remove the last LLM from the template."
                };
            }

            // GetSelectedLlm is compared as a string name with case ignored. A null selection
            // skips the guard.
            var selectedLlm = template.GetSelectedLlm();
            if (selectedLlm?.Equals(llmName, StringComparison.OrdinalIgnoreCase) == true)
            {
                return new Selmerel.Core.AI.MCP.McpToolResponse
                {
                    Success = false,
                    ErrorMessage = "Cannot remove the currently selected LLM. Please select a different LLM first."
                };
            }

            template.RemoveLlm(llmName);
            return new Selmerel.Core.AI.MCP.McpToolResponse
            {
                Success = true,
                Result = "LLM deleted successfully"
            };
        }
        catch (Exception ex)
        {
            return new Selmerel.Core.AI.MCP.McpToolResponse
            {
                Success = false,
                ErrorMessage = $"Failed to remove LLM: {ex.Message}"
            };
        }
    }

    /// <summary>
    /// The name must match an existing LLM entry case-insensitively, but it is passed on to
    /// SetSelectedLlm exactly as the caller wrote it.
    /// </summary>
    [McpTool(readOnly: true, thinking: true)]
    public Selmerel.Core.AI.MCP.McpToolResponse SetSelectedLlm(string templateFilePath, string llmName)
    {
        try
        {
            var template = GetDocument(templateFilePath);
            if (!IsValidLlmName(llmName))
            {
                return new Selmerel.Core.AI.MCP.McpToolResponse
                {
                    Success = false,
                    ErrorMessage = "Invalid LLM name. Name must contain only alphanumeric characters, underscores, or hyphens."
                };
            }

            var llms = template.GetLlms();
            var llm = llms.FirstOrDefault(l => 
                l.Name.Equals(llmName, StringComparison.OrdinalIgnoreCase));

            if (llm == null)
            {
                return new Selmerel.Core.AI.MCP.McpToolResponse
                {
                    Success = false,
                    ErrorMessage = $"LLM with name '{llmName}' does not exist."
                };
            }

            template.SetSelectedLlm(llmName);

            return new Selmerel.Core.AI.MCP.McpToolResponse
            {
                Success = true,
                Result = "Selected LLM has changed successfully!"
            };
        }
        catch (Exception ex)
        {
            return new Selmerel.Core.AI.MCP.McpToolResponse
            {
                Success = false,
                ErrorMessage = $"Failed to set selected LLM: {ex.Message}"
            };
        }
    }

    /// <summary>
    /// A null selection is reported as a failure rather than as a successful empty result. Any
    /// other value is returned as the result unchanged.
    /// </summary>
    [McpTool(readOnly: true, thinking: true)]
    public Selmerel.Core.AI.MCP.McpToolResponse GetSelectedLlm(string templateFilePath)
    {
        try
        {
            var template = GetDocument(templateFilePath);

            var selectedLlm = template.GetSelectedLlm();
            if (selectedLlm == null)
            {
                return new Selmerel.Core.AI.MCP.McpToolResponse
                {
                    Success = false,
                    ErrorMessage = "No LLM is currently selected."
                };
            }

            return new Selmerel.Core.AI.MCP.McpToolResponse
            {
                Success = true,
                Result = selectedLlm
            };
        }
        catch (Exception ex)
        {
            return new Selmerel.Core.AI.MCP.McpToolResponse
            {
                Success = false,
                ErrorMessage = $"Failed to get selected LLM: {ex.Message}"
            };
        }
    }

    /// <summary>
    /// Checks run in order: name format, name not already used by a test, resolution code
    /// containing "def build_prompt" and "TemplateParams", and non-empty expected response. Only
    /// then is the test stored.
    /// </summary>
    [McpTool(readOnly: true, thinking: true)]
    public Selmerel.Core.AI.MCP.McpToolResponse AddTestMessage(string templateFilePath,string name, string resolutionCode, string expectedResponse)
    {
        try
        {
            var template = GetDocument(templateFilePath);
            if (!IsValidName(name))
            {
                return new Selmerel.Core.AI.MCP.McpToolResponse
                {
                    Success = false,
                    ErrorMessage = "Invalid test name. Name must contain only alphanumeric characters, underscores, or hyphens."
                };
            }

            if (!IsTestNameUnique(template, name))
            {
                return new Selmerel.Core.AI.MCP.McpToolResponse
                {
                    Success = false,
                    ErrorMessage = $"A test with name '{name}' already exists."
                };
            }

            // The validation response is returned as it is, so the caller sees the specific
            // resolution-code message.
            var resolutionValidation = ValidateResolutionCode(resolutionCode);
            if (!resolutionValidation.Success)
                return resolutionValidation;

            if (string.IsNullOrWhiteSpace(expectedResponse))
            {
                return new Selmerel.Core.AI.MCP.McpToolResponse
                {
                    Success = false,
                    ErrorMessage = "Expected response cannot be empty."
                };
            }
            template.AddTest(name,resolutionCode, expectedResponse);
            return new Selmerel.Core.AI.MCP.McpToolResponse
            {
                Success = true,
                Result = "Test Added Successfully"
            };
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    /// <summary>
    /// Same checks as adding a test, except the name must already exist instead of being unused.
    /// </summary>
    [McpTool(readOnly: true, thinking: true)]
    public Selmerel.Core.AI.MCP.McpToolResponse UpdateTestMessage(string templateFilePath, string name, string resolutionCode, string expectedResponse)
    {
        try
        {
            var template = GetDocument(templateFilePath);
            if (!IsValidName(name))
            {
                return new Selmerel.Core.AI.MCP.McpToolResponse
                {
                    Success = false,
                    ErrorMessage = "Invalid test name. Name must contain only alphanumeric characters, underscores, or hyphens."
                };
            }

            // DoesTestExist returns false when no template window is open, so the update is
            // refused in that case.
            if (!DoesTestExist(template, name))
            {
                return new Selmerel.Core.AI.MCP.McpToolResponse
                {
                    Success = false,
                    ErrorMessage = $"Test with name '{name}' does not exist."
                };
            }

            var resolutionValidation = ValidateResolutionCode(resolutionCode);
            if (!resolutionValidation.Success)
                return resolutionValidation;

            if (string.IsNullOrWhiteSpace(expectedResponse))
            {
                return new Selmerel.Core.AI.MCP.McpToolResponse
                {
                    Success = false,
                    ErrorMessage = "Expected response cannot be empty."
                };
            }
            template.UpdateTest(name, resolutionCode, expectedResponse);
            return new Selmerel.Core.AI.MCP.McpToolResponse
            {
                Success = true,
                Result = "Test updated successfully"
            };
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    /// <summary>
    /// Only the name format and existence are checked. Unlike versions and LLMs, the last remaining
    /// test can be removed.
    /// </summary>
    [McpTool(readOnly: true, thinking: true)]
    public Selmerel.Core.AI.MCP.McpToolResponse RemoveTestMessage(string templateFilePath, string name)
    {
        try
        {
            var template = GetDocument(templateFilePath);
            if (!IsValidName(name))
            {
                return new Selmerel.Core.AI.MCP.McpToolResponse
                {
                    Success = false,
                    ErrorMessage = "Invalid test name. Name must contain only alphanumeric characters, underscores, or hyphens."
                };
            }

            if (!DoesTestExist(template, name))
            {
                return new Selmerel.Core.AI.MCP.McpToolResponse
                {
                    Success = false,
                    ErrorMessage = $"Test with name '{name}' does not exist."
                };
            }
            template.RemoveTest(name);
            return new Selmerel.Core.AI.MCP.McpToolResponse
            {
                Success = true,
                Result = "Test removed successfully"
            };
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    /// <summary>
    /// The test collection is returned as the result exactly as the document provides it, with no
    /// filtering.
    /// </summary>
    [McpTool(readOnly: true, thinking: true)]
    public Selmerel.Core.AI.MCP.McpToolResponse GetAllTests(string templateFilePath)
    {
        try
        {
            var template = GetDocument(templateFilePath);
            var tests = template.GetTests();

            return new Selmerel.Core.AI.MCP.McpToolResponse
            {
                Success = true,
                Result = tests,
            };
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    /// <summary>
    /// All three lists must be non-empty, and each name in them must exist, before any evaluation
    /// starts. The first missing name stops the call, so a typo in one LLM name cancels the whole
    /// run. Duplicate names are not removed and reach the document unchanged.
    /// </summary>
    [McpTool(readOnly: true, thinking: true)]
    public async Task<Selmerel.Core.AI.MCP.McpToolResponse> EvaluatePromptVersions(string templateFilePath, 
        string[] versionNames, string[] testNames, string[] llmNames)
    {
        try
        {
            var template = GetDocument(templateFilePath);
            // Validate inputs
            if (versionNames == null || !versionNames.Any())
            {
                return new Selmerel.Core.AI.MCP.McpToolResponse
                {
                    Success = false,
                    ErrorMessage = "At least one version name must be specified."
                };
            }

            if (testNames == null || !testNames.Any())
            {
                return new Selmerel.Core.AI.MCP.McpToolResponse
                {
                    Success = false,
                    ErrorMessage = "At least one test name must be specified."
                };
            }

            if (llmNames == null || !llmNames.Any())
            {
                return new Selmerel.Core.AI.MCP.McpToolResponse
                {
                    Success = false,
                    ErrorMessage = "At least one LLM name must be specified."
                };
            }

            // Validate version names exist
            foreach (var versionName in versionNames)
            {
                if (!DoesVersionExist(template, versionName))
                {
                    return new Selmerel.Core.AI.MCP.McpToolResponse
                    {
                        Success = false,
                        ErrorMessage = $"Version '{versionName}' does not exist."
                    };
                }
            }

            // Validate test names exist
            foreach (var testName in testNames)
            {
                if (!DoesTestExist(template, testName))
                {
                    return new Selmerel.Core.AI.MCP.McpToolResponse
                    {
                        Success = false,
                        ErrorMessage = $"Test '{testName}' does not exist."
                    };
                }
            }

            // Validate LLM names exist
            foreach (var llmName in llmNames)
            {
                if (!IsValidLlmName(llmName))
                {
                    return new Selmerel.Core.AI.MCP.McpToolResponse
                    {
                        Success = false,
                        ErrorMessage = $"Invalid LLM name '{llmName}'."
                    };
                }

                // The LLM list is fetched again on each loop pass. The LLM check also rejects
                // badly formed names before looking them up.
                var llms = template.GetLlms();
                if (llms == null || !llms.Any(llm => llm.Name.Equals(llmName, StringComparison.OrdinalIgnoreCase)))
                {
                    return new Selmerel.Core.AI.MCP.McpToolResponse
                    {
                        Success = false,
                        ErrorMessage = $"LLM '{llmName}' does not exist."
                    };
                }
            }

            // Run the evaluation
            await template.EvaluatePromptVersions(
                versionNames.ToList(), 
                testNames.ToList(), 
                llmNames.ToList());

            // Only a status message is returned. Evaluation results stay on the document for the
            // caller to read separately.
            return new Selmerel.Core.AI.MCP.McpToolResponse
            {
                Success = true,
                Result = "Evaluation completed successfully"
            };
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    /// <summary>
    /// Ensures a prompt template exists before evaluating. Evaluations is read after the await, so
    /// the result is whatever the evaluation left on the current prompt template.
    /// </summary>
    [McpTool(readOnly: true, thinking: true)]
    public async Task<Selmerel.Core.AI.MCP.McpToolResponse> EvaluateAllPromptVersions(string templateFilePath)
    {
        try
        {
            var document = GetDocument(templateFilePath);
            document.CurrentPromptTemplate ??= new PromptTemplate();
            await document.EvaluateAllPromptVersions();
            var results = document.CurrentPromptTemplate.Evaluations;
            
            return new Selmerel.Core.AI.MCP.McpToolResponse
            {
                Success = true,
                Result = results
            };
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    /// <summary>
    /// No name checks are made here. An unknown or badly formed name is left to SetSelectedVersion,
    /// and any exception it throws becomes an error response.
    /// </summary>
    [McpTool(readOnly: true, thinking: true)]
    public Selmerel.Core.AI.MCP.McpToolResponse SetSelectedVersion(string templateFilePath, string versionName)
    {
        try
        {
            var document = GetDocument(templateFilePath);
            document.SetSelectedVersion(versionName);
            return new Selmerel.Core.AI.MCP.McpToolResponse
            {
                Success = true,
                Result = "Selected version has been changed!"
            };
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    /// <summary>
    /// A null selected version is still returned with Success true, unlike GetSelectedLlm, which
    /// treats null as a failure.
    /// </summary>
    [McpTool(readOnly: true, thinking: true)]
    public Selmerel.Core.AI.MCP.McpToolResponse GetSelectedVersion(string templateFilePath)
    {
        try
        {
            var document = GetDocument(templateFilePath);
            var currentVersion = document.GetSelectedVersion();
           
            return new Selmerel.Core.AI.MCP.McpToolResponse
            {
                Success = true,
                Result = currentVersion
            };
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    /// <summary>
    /// The name is passed straight to the document. Whatever GetPromptVersion returns, null
    /// included, is reported as success, while exceptions become error responses.
    /// </summary>
    [McpTool(readOnly: true, thinking: true)]
    public Selmerel.Core.AI.MCP.McpToolResponse GetPromptVersion(string templateFilePath, string versionName)
    {
        try
        {
            var document = GetDocument(templateFilePath);
            var promptVersion = document.GetPromptVersion(versionName);
            return new Selmerel.Core.AI.MCP.McpToolResponse
            {
                Success = true,
                Result = promptVersion
            };
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    /// <summary>
    /// Returns the same version collection that the delete and uniqueness checks read.
    /// </summary>
    [McpTool(readOnly: true, thinking: true)]
    public Selmerel.Core.AI.MCP.McpToolResponse GetAllVersions(string templateFilePath)
    {
        try
        {
            var document = GetDocument(templateFilePath);
            var versions = document.GetVersions();
            return new Selmerel.Core.AI.MCP.McpToolResponse
            {
                Success = true,
                Result = versions
            };
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }
    /// <summary>
    /// The document splits the requested names into invalid and added lists. The call succeeds even
    /// when nothing was added. For example, three names with two accepted give "Successfully added
    /// 2 tool(s). 1 tool(s) were not added due to invalid format."
    /// </summary>
    [McpTool(readOnly: true, thinking: true)]
    public async Task<Selmerel.Core.AI.MCP.McpToolResponse> AddTools(string templateFilePath, string[] toolNames)
    {
        try
        {
            var document = GetDocument(templateFilePath);
            
            if (toolNames == null || !toolNames.Any())
            {
                return new Selmerel.Core.AI.MCP.McpToolResponse
                {
                    Success = false,
                    ErrorMessage = "Tool names array cannot be null or empty."
                };
            }

            var (invalidTools, addedTools) = await document.AddTools(toolNames.ToList());

            var result = new
            {
                AddedTools = addedTools,
                InvalidTools = invalidTools,
                Message = addedTools.Any() 
                    ? $"Successfully added {addedTools.Count} tool(s). {invalidTools.Count} tool(s) were not added due to invalid format."
                    : $"No valid tools were found. {invalidTools.Count} tool(s) were not added due to invalid format."
            };

            return BuildSuccessResponse(result);
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    /// <summary>
    /// Reads the function names of the current prompt template, creating an empty template first if
    /// none exists. A null Functions list is reported as zero tools rather than as an error.
    /// </summary>
    [McpTool(readOnly: true, thinking: true)]
    public Selmerel.Core.AI.MCP.McpToolResponse GetCurrentPromptTemplateTools(string templateFilePath)
    {
        try
        {
            var document = GetDocument(templateFilePath);

            document.CurrentPromptTemplate ??= new PromptTemplate();

            var toolNames = document.CurrentPromptTemplate.Functions ?? new List<string>();

            var result = new
            {
                CurrentPromptTemplateTools = toolNames,
                Count = toolNames.Count,
                Message = $"Retrieved {toolNames.Count} tool(s) from the current prompt template."
            };

            return new Selmerel.Core.AI.MCP.McpToolResponse
            {
                Success = true,
                Result = result
            };
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    /// <summary>
    /// Reads from the document's Template rather than CurrentPromptTemplate, so the result can
    /// differ from GetCurrentPromptTemplateTools. A null Functions list again gives a count of 0.
    /// </summary>
    [McpTool(readOnly: true, thinking: true)]
    public Selmerel.Core.AI.MCP.McpToolResponse GetCurrentSelectedTools(string templateFilePath)
    {
        try
        {
            var document = GetDocument(templateFilePath);
            var selectedToolNames = document.Template.Functions ?? new List<string>();
            var result = new
            {
                CurrentSelectedTools = selectedToolNames,
                Count = selectedToolNames.Count,
                Message = $"Retrieved {selectedToolNames.Count} tool(s) from the selected template version."
            };

            return new Selmerel.Core.AI.MCP.McpToolResponse
            {
                Success = true,
                Result = result
            };
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }

    /// <summary>
    /// The document returns names it could not find as invalid and the ones it applied as set. With
    /// two of four names found, the message reads "Successfully set 2 tool(s) for the template. 2
    /// tool(s) were not found and not set."
    /// </summary>
    [McpTool(readOnly: true, thinking: true)]
    public async Task<Selmerel.Core.AI.MCP.McpToolResponse> SetSelectedTools(string templateFilePath, string[] toolNames)
    {
        try
        {
            var document = GetDocument(templateFilePath);
            
            if (toolNames == null || !toolNames.Any())
            {
                return new Selmerel.Core.AI.MCP.McpToolResponse
                {
                    Success = false,
                    ErrorMessage = "Tool names array cannot be null or empty."
                };
            }

            // The tuple order is invalid names first and applied names second, matching the
            // deconstruction used in AddTools.
            var (invalidTools, setTools) = await document.SetSelectedTools(toolNames.ToList());

            var result = new
            {
                SetTools = setTools,
                InvalidTools = invalidTools,
                Message = setTools.Any() 
                    ? $"Successfully set {setTools.Count} tool(s) for the template. {invalidTools.Count} tool(s) were not found and not set."
                    : $"No valid tools were found. {invalidTools.Count} tool(s) were not found and not set."
            };

            return BuildSuccessResponse(result);
        }
        catch (Exception ex)
        {
            return BuildErrorResponse(ex);
        }
    }
}
