/*
 * Links glossary terms to catalog artifacts or their fields, lists an artifact's links, and
 * removes links. Adding reuses a glossary item with the same term and domain or saves a new one.
 * It then refuses a link that already exists, saves the link, and returns the stored item.
 * Removing deletes the link, and also deletes the glossary item when that link was its only one
 * and the item has no description.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.TransferServiceSkeleton.Services;

namespace Selmerel.DataTransfer;

public class ResourceCatalogGlossaryManager
{
    private readonly ResourceCatalogGlossaryPersister _persister;
    private readonly GlossaryManager _glossaryManager;
    private readonly ArtifactGlossaryPersister _artifactGlossaryPersister;
    private readonly GlossaryPersister _glossaryPersister;

    public ResourceCatalogGlossaryManager(ICreatesConnection host, AiCacheManager aiCacheManager)
    {
        _persister = new ResourceCatalogGlossaryPersister(host);
        _glossaryManager = new GlossaryManager(host, aiCacheManager);
        _artifactGlossaryPersister = new ArtifactGlossaryPersister(host);
        _glossaryPersister = new GlossaryPersister(host);
    }

    public ArtifactGlossaryResponse AddGlossaryToArtifact(ResourceCatalogArtifact artifact, Glossary glossary, string username, Guid? fieldId = null)
    {
        try
        {
            var glossaryExists =  _glossaryManager.GetGlossaryItemByTermAndDomain(glossary.GlossaryTerm, glossary.Domain);
            // An existing term in the same domain is reused. Otherwise a new item is saved, and
            // the new item's Domain is copied from the input.
            var glossaryId = glossaryExists?.Id ?? CreateNewGlossaryItem(glossary, username).Id;
            // The lookup is keyed by glossary id, artifact id and field id, so the duplicate check
            // is per artifact and per field.
            var glossaryItemNew = _persister.GetItemByGlossaryIdAndArtifactId(glossaryId, artifact.Id, fieldId);
            if (glossaryItemNew != null)
            {
                throw new Exception(Localizable.Messages.GlossaryAlreadyLinkedToArtifact.Text);
            }

            var resourceCatalogGlossary = new ResourceCatalogGlossary()
            {
                ResourceCatalogArtifactId = artifact.Id,
                GlossaryId = glossaryId,
                ElementType = fieldId is null? "ResourceCatalogArtifact": "Field",
                FieldId = fieldId
            };
            _persister.SaveArtifactGlossary(resourceCatalogGlossary,true);
            var response = new ArtifactGlossaryResponse()
            {
                Message = Localizable.Messages.GloassaryAddToArtifact.Text,
                Data = _glossaryManager.GetGlossaryItemById(glossaryId)
            };
            return response;
        }
        catch (Exception ex)
        {
            // Every failure, including the duplicate-link case, is rethrown as a plain Exception
            // that carries only the message.
            throw new Exception(ex.Message);
        }
    }
    
    public List<ArtifactGlossaryDTO> GetArtifactGlossary(long artifactId)
    {
        var allGlossaries =  _artifactGlossaryPersister.GetArtifactGlossary(artifactId);
        return  allGlossaries;
    }
    
    public string RemoveGlossaryFromArtifact(ArtifactGlossaryDTO glossary , string username)
    {
        var resourceCatalogGlossary = _persister.GetItemByGlossaryIdAndArtifactId(glossary.GlossaryId, glossary.ResourceCatalogArtifactId, glossary.FieldId);
        // Links are counted before the delete, so a count of 1 means the link being removed was
        // the last one.
        var allArtifactGlossary = _persister.GetItemsByGlossaryId(glossary.GlossaryId);
        if (resourceCatalogGlossary == null)
        {
            throw new Exception(Localizable.Messages.GlossaryTermNotFound.Text);
        }
        
        _persister.DeleteArtifactGlossary(resourceCatalogGlossary);
        if (allArtifactGlossary.Count == 1)
        {
            var glossaryItem = _glossaryManager.GetGlossaryItemById(glossary.GlossaryId);
            // Only items without a description are deleted; an item with a description stays even
            // when no link remains.
            if (glossaryItem is {GlossaryDescription: null})
            {
                _glossaryPersister.DeleteGlossaryItem(glossaryItem);
            }
        }

        return Localizable.Messages.GloassaryDeletedSuccess.Text;
    }
    
    private Glossary CreateNewGlossaryItem(Glossary glossary, string username)
    {
        // The new item takes its Name from the term, while the description and domain are copied
        // from the input.
        var glossaryItem = new Glossary()
        {
            GlossaryTerm = glossary.GlossaryTerm,
            GlossaryDescription =  glossary.GlossaryDescription,
            Domain = glossary.Domain,
            Name = glossary.GlossaryTerm
            
        };
        return _glossaryManager.SaveGlossaryItem(glossaryItem, username);
    }
}
