/*
 * Loads the AI tool catalog from the current server and flattens it into ToolItemModel objects,
 * which PreBuiltToolsViewModel then filters and searches. With no server it returns an empty
 * collection. Any failure is rethrown as an InvalidOperationException that keeps the original as
 * its inner exception.
 */
using Selmerel.Core;
using Selmerel.DataContracts.Server;
using Selmerel.TransferFlowUI.AI.PreBuiltTemplatesAndTools.Models;
using System.Collections.ObjectModel;

namespace Selmerel.TransferFlowUI.AI.PreBuiltTemplatesAndTools.Services;

public class PreBuiltToolService
{
    public async Task<ObservableCollection<ToolItemModel>> LoadAvailableToolsAsync()
    {
        try
        {
            var server = !JaldaLinContext.IsCloudDeployment
                    ? JaldaLinContext.Client?.Servers?.Current
                    : JaldaLinContext.MultiTenantServer;

            var prebuiltTools = new List<ToolItemModel>();
            if (server == null)
            {
                return new ObservableCollection<ToolItemModel>(prebuiltTools);
            }

            var response = await server.GetAllCatalogAiTools();
            var categories = response.Result;
            if (response != null)
            {
                // Map each tool into your UI model
                foreach (var category in categories)
                {
                    // Each entry in a category's Templates list becomes one tool carrying the
                    // category name and its file path as Path, with its name as the description
                    // when none is given.
                    foreach (var template in category.Templates)
                    {
                        var tool = new ToolItemModel
                        {
                            Category = category.Name,
                            Name = template.Name,
                            Path = template.FilePath,
                            Description = template.Description ?? template.Name
                        };
                        prebuiltTools.Add(tool);
                    }
                }
            }

            return new ObservableCollection<ToolItemModel>(prebuiltTools);
        }
        catch (Exception e)
        {
            // Callers such as the tools view model show this message, and the original exception
            // stays available as the inner exception.
            throw new InvalidOperationException($"Unable to load template categories: {e.Message}", e);
        }
    }
}
