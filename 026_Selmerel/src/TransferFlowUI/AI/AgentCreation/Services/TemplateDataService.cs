/*
 * Loads template categories from the server and maps each server model onto bindable
 * TemplateCategory and Template objects. The proxy is chosen by deployment mode, and then the
 * catalog call is awaited. Any failure along the way surfaces as a single
 * InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataContracts.Server;
using Selmerel.TransferFlowUI.AI.AgentCreation.Models;

namespace Selmerel.TransferFlowUI.AI.AgentCreation.Services;

public class TemplateDataService
{
    public async Task<ObservableCollection<TemplateCategory>> LoadAvailableTemplateCategoriesAsync()
    {
        try
        {
            // Cloud deployments use the multi-tenant server. Otherwise the client's current server
            // is used, reached through null-conditional steps.
            var proxy = JaldaLinContext.IsCloudDeployment
                ? JaldaLinContext.MultiTenantServer
                : JaldaLinContext.Client?.Servers?.Current;

            Response<IEnumerable<TemplateCategoryModel>> response = await proxy.GetAllCatalogAiTemplates();

            // A null response or a null result yields an empty collection rather than an error.
            var categoryModels = response?.Result;

            var categories = new List<TemplateCategory>();

            if(categoryModels != null)
            {
                foreach(var category in categoryModels)
                {
                    // Descriptions fall back to the name. Tags come from TagsList, or else from
                    // splitting Tags on commas without trimming, so "a, b" gives "a" and " b". If
                    // neither is present, tags are an empty list.
                    var model = new TemplateCategory
                    {
                        Name = category.Name,
                        Description = category.Description ?? category.Name,
                        Tags = category.TagsList ?? category.Tags?.Split(',').ToList() ?? new List<string>(),
                        Templates = category.Templates?.Select(t => new Template
                        {
                            Name = t.Name,
                            Description = t.Description ?? t.Name,
                            FilePath = t.FilePath
                        }).ToList() ?? new List<Template>(),
                    };
                    categories.Add(model);
                }
            }

            return new ObservableCollection<TemplateCategory>(categories);
        }
        catch(Exception ex)
        {
            // Wraps every exception, keeping the original as the inner exception and its message
            // in the text.
            throw new InvalidOperationException($"Unable to load template categories: {ex.Message}", ex);
        }
    }
}
