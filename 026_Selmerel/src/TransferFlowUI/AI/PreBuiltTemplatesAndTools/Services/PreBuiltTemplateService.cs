/*
 * Fetches AI template catalog data from the current server and maps it into TemplateItemModel
 * objects for the UI. Both methods pick the server the same way. Each returns an empty or null
 * result when no server is available. Each rethrows any failure as an InvalidOperationException
 * that wraps the original exception.
 */
using Selmerel.Core;
using Selmerel.DataContracts.Server;
using Selmerel.TransferFlowUI.AI.PreBuiltTemplatesAndTools.Models;
using System.Collections.ObjectModel;

namespace Selmerel.TransferFlowUI.AI.PreBuiltTemplatesAndTools.Services;

public class PreBuiltTemplateService
{
    public async Task<ObservableCollection<TemplateItemModel>> LoadAvailableTemplateCategoriesAsync()
    {
        try
        {
            // A cloud deployment uses the multi-tenant server; otherwise the client's current
            // server is used, and any link in that chain may be null.
            var server = !JaldaLinContext.IsCloudDeployment
                ? JaldaLinContext.Client?.Servers?.Current
                : JaldaLinContext.MultiTenantServer;

            var prebuiltTemplates = new List<TemplateItemModel>();
            if (server == null)
            {
                return new ObservableCollection<TemplateItemModel>(prebuiltTemplates);
            }

            var response = await server.GetAllCatalogAiTemplates();
            var categories = response.Result;
            if (response != null)
            {
                // Map each tool into your UI model
                foreach (var category in categories)
                {
                    // Flattens the categories into one list: a category with three templates
                    // yields three items that all carry that category's name, and a null
                    // description falls back to the template name.
                    foreach (var template in category.Templates)
                    {
                        var tool = new TemplateItemModel
                        {
                            Category = category.Name,
                            Title = template.Name,
                            Description = template.Description ?? template.Name,
                            TemplatePath = template.FilePath
                        };
                        prebuiltTemplates.Add(tool);
                    }
                }
            }

            return new ObservableCollection<TemplateItemModel>(prebuiltTemplates);
        }
        catch (Exception e)
        {
            throw new InvalidOperationException($"Unable to load template categories: {e.Message}", e);
        }
    }
    
    /// <summary>
    /// Looks up one tool by its artifact path and returns null when there is no server or the
    /// response carries no result.
    /// </summary>
    public async Task<TemplateItemModel?> LoadTemplateToolByArtifactPathAsync(string artifactPath)
    {
        try
        {
            var server = !JaldaLinContext.IsCloudDeployment
                ? JaldaLinContext.Client?.Servers?.Current
                : JaldaLinContext.MultiTenantServer;

            if (server == null)
            {
                return null;
            }

            var response = await server.GetToolByArtifactPath(artifactPath);
            var template = response?.Result;
                if (template != null)
                {
                    // Category and Title both take the template's name here, and this is the only
                    // mapping that copies ArtifactPath.
                    var preBuildTool = new TemplateItemModel
                    {
                        Category = template.Name,
                        Title = template.Name,
                        Description = template.Description ?? template.Name,
                        TemplatePath = template.FilePath,
                        ArtifactPath = template.ArtifactPath
                    };

                    return preBuildTool;
                }

            return null;
        }
        catch (Exception e)
        {
            throw new InvalidOperationException($"Unable to load : {e.Message}", e);
        }
    }
}
