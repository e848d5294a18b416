/*
 * Builds the selectable tool list for agent creation from the platform's function definitions, and
 * turns the user's choices back into definitions. LoadAvailableToolsAsync fetches all functions
 * and drops internal-only ones unless the license package is QA or experimental. It then groups
 * them by category into ToolModel objects, each holding ToolFunction children with selection
 * cleared. After the user has ticked tools and functions, GetSelectedFunctions walks those models
 * and produces new FunctionDefinition objects for the chosen ones.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Core.AI.Tools;
using Selmerel.Localization;
using Selmerel.Transfer.AiAgent.Utils;
using Selmerel.TransferFlowUI.AI.AgentCreation.Models;

namespace Selmerel.TransferFlowUI.AI.AgentCreation.Services;

public class ToolDataService
{
    public async Task<ObservableCollection<ToolModel>> LoadAvailableToolsAsync()
    {
        try
        {
            // The function list is requested for a session built from three null arguments rather
            // than for an existing session.
            var functions = await AiAgentFunctionHelper.GetAllAvailableFunctions(Selmerel.Transfer.AiAgent.AiAgentSession.BuildDummySession(null, null, null));

            var filteredFunctions = FilterFunctionsByLicense(functions);

            var toolModels = ConvertFunctionsToToolModels(filteredFunctions);

            return new ObservableCollection<ToolModel>(toolModels);
        }
        catch (Exception ex)
        {
            // Fetching, filtering and conversion all share this handler, so any of their failures
            // arrives as one exception type with the original kept as inner exception.
            throw new InvalidOperationException("Unable to load tools: " + ex.Message, ex);
        }
    }

    /// <summary>
    /// With a QA or experimental package, the input list itself is returned unchanged. Otherwise a
    /// new list without the internal-only functions is built.
    /// </summary>
    private List<FunctionDefinition> FilterFunctionsByLicense(List<FunctionDefinition> functions)
    {
        bool isQaOrExperimental = JaldaLinContext.Client.LicenseManager.CurrentPackage.IsQaOrExperimental;

        if (isQaOrExperimental)
        {
            return functions;
        }

        return functions.Where(function => !function.IsForInternalUseOnly).ToList();
    }

    private List<ToolModel> ConvertFunctionsToToolModels(List<FunctionDefinition> functions)
    {
        // Only functions with a non-empty category are grouped here. Groups are ordered by
        // category name with the default string comparer, so "Dataflow" comes before "Project".
        var categorizedFunctions = functions.Where(f => !string.IsNullOrEmpty(f.Category))
            .GroupBy(f => f.Category)
            .OrderBy(g => g.Key);

        var toolModels = new List<ToolModel>();

        foreach (var categoryGroup in categorizedFunctions)
        {
            var categoryName = categoryGroup.Key;
            var categoryFunctions = categoryGroup.ToList();

            // The tool icon comes from the first function in the group, falling back to the
            // default tool image when that function has no icon. Every tool and function starts
            // unselected.
            var toolModel = new ToolModel
            {
                Name = categoryName,
                Description = GetCategoryDescription(categoryName),
                Icon = categoryFunctions.FirstOrDefault()?.Icon ?? Localizable.Images.DefaultToolIcon,
                IsSelected = false,
                Functions = categoryFunctions.Select(f => new ToolFunction
                {
                    Name = f.Name,
                    Description = f.Description ?? "No description available",
                    IsSelected = false
                }).ToList(),
            };

            // The Catalog.Agents category always gets the catalog image, overriding any icon taken
            // from its functions.
            if (toolModel.Name == "Catalog.Agents")
            {
                toolModel.Icon = Localizable.Images.CatalogToolIcon;
            }

            toolModels.Add(toolModel);
        }

        // Functions with a null or empty category are gathered into one extra General tool, added
        // after all sorted categories, and there is no General tool when none exist. For input
        // categories "Project", "Dataflow" and "", the tools come out as Dataflow, Project,
        // General.
        var uncategorizedFunctions = functions.Where(f => string.IsNullOrEmpty(f.Category)).ToList();
        if (uncategorizedFunctions.Any())
        {
            var generalToolModel = new ToolModel
            {
                Name = "General",
                Description = "General purpose tools",
                Icon = "Tool",
                IsSelected = false,
                Functions = uncategorizedFunctions.Select(f => new ToolFunction
                {
                    Name = f.Name,
                    Description = f.Description ?? "No description available",
                    IsSelected = false
                }).ToList(),
            };

            toolModels.Add(generalToolModel);
        }

        return toolModels;
    }

    /// <summary>
    /// Maps known category names to fixed English descriptions. Any other name falls through to a
    /// generated text, so "Catalog.Agents" becomes "Catalog.Agents tools and utilities".
    /// </summary>
    private string GetCategoryDescription(string category)
    {
        return category switch
        {
            "Dataprep" => "Data preparation and transformation tools",
            "Project" => "Project management and organization tools",
            "Dataflow" => "Data flow processing and management",
            "Deployment" => "Application deployment and distribution",
            "Scheduler" => "Task scheduling and automation",
            "Monitoring" => "System monitoring and performance tracking",
            "ClientContext" => "Client context and session management",
            "Catalog" => "Data catalog and metadata management",
            "Chat History" => "Chat conversation and history management",
            "Expressions" => "Expression evaluation and processing",
            "MCPUtilities" => "MCP utilities and client tools",
            "Feedback" => "User feedback and rating systems",
            "UserMetrics" => "User metrics and analytics tracking",
            "Alerts" => "Alert and notification systems",
            "Performance" => "Performance monitoring and optimization",
            "AiFlow" => "AI-powered workflow automation",
            "DataModels" => "Data model definition and management",
            "Action Template" => "Predefined action templates and patterns",
            _ => $"{category} tools and utilities"
        };
    }

    private string GetCategoryIcon(string category)
    {
        return category switch
        {
            "Dataprep" => "Prep",
            "Project" => "Project",
            "Dataflow" => "Flow",
            "Deployment" => "Deploy",
            "Scheduler" => "Schedule",
            "Monitoring" => "Monitor",
            "ClientContext" => "Client",
            "Catalog" => "Catalog",
            "Chat History" => "Chat",
            "Expressions" => "Expression",
            "MCPUtilities" => "MCP",
            "Feedback" => "Feedback",
            "UserMetrics" => "Metrics",
            "Alerts" => "Alert",
            "Performance" => "Performance",
            "AiFlow" => "Flow",
            "DataModels" => "Model",
            "Action Template" => "Action",
            _ => "Tool"
        };
    }

    /// <summary>
    /// Only functions that are selected inside a selected tool are returned, so a ticked function
    /// under an unticked tool is ignored. Each result is a new FunctionDefinition holding just the
    /// name, the tool's name as category and the displayed description. As a result, functions from
    /// the General tool come back with category "General", and a missing description comes back as
    /// the placeholder text.
    /// </summary>
    public List<FunctionDefinition> GetSelectedFunctions(ObservableCollection<ToolModel> toolModels)
    {
        var selectedFunctions = new List<FunctionDefinition>();

        foreach (var toolModel in toolModels.Where(t => t.IsSelected))
        {
            foreach (var toolFunction in toolModel.Functions.Where(f => f.IsSelected))
            {
                var functionName = toolFunction.Name;
                var functionDefinition = new FunctionDefinition
                {
                    Name = functionName,
                    Category = toolModel.Name,
                    Description = toolFunction.Description
                };
                selectedFunctions.Add(functionDefinition);
            }
        }

        return selectedFunctions;
    }
}
