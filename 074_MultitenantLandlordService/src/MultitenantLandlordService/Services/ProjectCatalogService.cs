/*
 * Serves template catalogs and tool lookups from a landlord persister, running its synchronous
 * calls in Task.Run so callers can await them. Each catalog also has its comma-separated Tags
 * string split into TagsList before it is returned.
 */
using Selmerel.Core;
using Selmerel.DataContracts.Server;
using Selmerel.Transfer;

namespace MultitenantLandlordService.Services
{
    public class ProjectCatalogService
    {
        private readonly ProjectCatalogLandlordPersister _persister;

        public ProjectCatalogService()
        {
            _persister = new ProjectCatalogLandlordPersister();
        }
        public async Task<List<TemplateCategoryModel>> GetAllCatalogsAsync(bool isTool)
        {
            // FixTags fills TagsList on each category and returns the same object, so the list
            // holds the objects the persister returned.
            return await Task.Run(() => _persister.GetAllCatalogs(isTool).Select(FixTags).ToList());
        }

        public async Task<TemplateModel> GetToolByArtifactPath(string artifactPath)
        {
            return await Task.Run(() => _persister.GetToolByArtifactPath(artifactPath));
        }

        private TemplateCategoryModel FixTags(TemplateCategoryModel category)
        {
            category.TagsList = ParseTags(category.Tags);
            return category;
        }

        private List<string> ParseTags(string tagsString)
        {
            if (string.IsNullOrWhiteSpace(tagsString))
                return [];

            // RemoveEmptyEntries drops only zero-length pieces; pieces of spaces become empty
            // after Trim and are removed by the Where, so " a, ,b,," yields ["a","b"].
            return tagsString
                .Split([','], StringSplitOptions.RemoveEmptyEntries)
                .Select(tag => tag.Trim())
                .Where(tag => !string.IsNullOrEmpty(tag))
                .ToList();
        }
    }
}
