/*
 * Manages glossary entries: reading, saving, updating and deleting them through a
 * GlossaryPersister, and asking three AI generators for domains and descriptions. Writes check two
 * rules before reaching the persister. A term may appear only once per domain, compared without
 * regard to case. Only the user stored as creator of an entry may update or delete it. Update and
 * delete reload the stored entry by Id for these checks, so the creator and creation time come
 * from the database, not from the caller's model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataTransfer.AIFeatures;
using Selmerel.DataTransfer.AIFeatures.Features;
using Selmerel.TransferServiceSkeleton.Services;
using Selmerel.Transfer;
using Selmerel.Localization;

namespace Selmerel.DataTransfer;

public class GlossaryManager
{
    private readonly GlossaryPersister _glossaryPersister;
    private readonly GlossaryDomainDefinitionGenerator _glossaryDomainDefinitionGenerator;
    private readonly GlossaryDomainGenerator _glossaryDomainGenerator;
    private readonly GlossaryDefinitionGenerator _glossaryDefinitionGenerator;

    public GlossaryManager(ICreatesConnection host, AiPromptManager aiPromptManager)
    {
        _glossaryPersister = new GlossaryPersister(host);
        _glossaryDomainDefinitionGenerator = new GlossaryDomainDefinitionGenerator(aiPromptManager, null);
        _glossaryDomainGenerator = new GlossaryDomainGenerator(aiPromptManager, null);
        _glossaryDefinitionGenerator = new GlossaryDefinitionGenerator(aiPromptManager, null);
    }

    /// <summary>
    /// Builds one prompt manager from the host and AI cache and shares it among the three
    /// generators.
    /// </summary>
    public GlossaryManager(ICreatesConnection host, AiCacheManager cache)
    {
        var manager = AiPromptManager.Build(host, cache);
        _glossaryPersister = new GlossaryPersister(host);
        _glossaryDomainDefinitionGenerator = new GlossaryDomainDefinitionGenerator(manager, null);
        _glossaryDomainGenerator = new GlossaryDomainGenerator(manager, null);
        _glossaryDefinitionGenerator = new GlossaryDefinitionGenerator(manager, null);
    }

    /// <summary>
    /// String equality here is ordinal and case-sensitive, compared against the creator stored on
    /// the entry.
    /// </summary>
    private bool IsUserAuthorizedForGlossary(Glossary glossaryItem, string username)
    {
        return username == glossaryItem.CreatedBy;
    }

    public List<Glossary> GetAllGlossaryItem()
    {
        return _glossaryPersister.GetAllGlossaryItem();
    }

    public Glossary GetGlossaryItemByTermAndDomain(string term,string domain)
    {
        var result = _glossaryPersister.GetGlossaryItemByTermAndDomain(term,domain);

        return result;
    }

    /// <summary>
    /// Checks and deletes one entry at a time, so if a later entry is missing or belongs to another
    /// user, the exception stops the loop after earlier entries were already passed to the
    /// persister for deletion.
    /// </summary>
    public string DeleteGlossaryItems(List<Glossary> glossaries, string username)
    {
        foreach (var glossary in glossaries)
        {
            EnsureGlossaryItemExistsAndIsAuthorized(glossary, username);
            _glossaryPersister.DeleteGlossaryItem(glossary);
        }

        return Localizable.Messages.GloassaryDeletedSuccess.Text;
    }

    public Glossary UpdateGlossaryItem(Glossary model, string username)
    {
        EnsureGlossaryItemExistsAndIsAuthorized(model, username);
        var existingGlossaryItem = GetGlossaryItemById(model.Id);

        // The duplicate check also matches the entry being updated, so it throws only when the
        // term or domain changed. Example: editing only the description of "Cache" in "Storage"
        // matches itself and passes, but renaming it to a term already used in "Storage" differs
        // from the stored term and throws.
        if (IsGlossaryTermAlreadyExistInDomain(model))
        {
            if (existingGlossaryItem.Domain != model.Domain || existingGlossaryItem.GlossaryTerm != model.GlossaryTerm)
            {
                var message = string.Format(Localizable.Messages.GlossaryTermAlreadyExist.Text, model.GlossaryTerm,
                    model.Domain);
                throw new Exception(message);
            }
        }

        // Creation fields are copied from the stored entry so the model cannot overwrite them;
        // Name takes the stored term, not the model's.
        model.UpdateDtTm = DateTime.UtcNow;
        model.CreateDtTm = existingGlossaryItem.CreateDtTm;
        model.UpdatedBy = username;
        model.CreatedBy = existingGlossaryItem.CreatedBy;
        model.Name = existingGlossaryItem.GlossaryTerm;
        
        return _glossaryPersister.UpdateGlossaryItem(model);
    }

    public Glossary GetGlossaryItemById(long id)
    {
        return _glossaryPersister.GetGlossaryItemById(id);
    }

    public Glossary SaveGlossaryItem(Glossary model, string username)
    {
        // Rejects a term already present in the same domain, ignoring case; this loads every
        // glossary entry on each save.
        if (IsGlossaryTermAlreadyExistInDomain(model))
        {
            var message = string.Format(Localizable.Messages.GlossaryTermAlreadyExist.Text, model.GlossaryTerm,
                model.Domain);
            throw new Exception(message);
        }

        // The caller's username becomes the creator, which later decides who may update or delete
        // this entry.
        model.CreatedBy = username;
        model.Name = model.GlossaryTerm;
        return _glossaryPersister.SaveGlossaryItem(model);
    }
    
    public AIGlossaryDomainDescriptionDTO GetAIDomainAndDescription(string[] terms)
    {
        // Blocks on Result until generation finishes; a generator failure surfaces as an
        // AggregateException.
        return _glossaryDomainDefinitionGenerator.Generate(terms).Result;
    }

    public AIGlossaryDomainDTO GenerateGlossaryDomainsUsingAI(string term)
    {
        return _glossaryDomainGenerator.Generate(term).Result;
    }

    public AIGlossaryDefinitionDTO GenerateGlossaryDefinitionUsingAI(Glossary term)
    {
        return _glossaryDefinitionGenerator.Generate(term).Result;
    }

    private bool IsGlossaryTermAlreadyExistInDomain(Glossary model)
    {
        // Loads all entries and matches term and domain with OrdinalIgnoreCase, so "API" in "web"
        // collides with "api" in "Web".
        var glossaryItems = GetAllGlossaryItem();
        return glossaryItems.Any(glossaryItem => string.Equals(glossaryItem.GlossaryTerm, model.GlossaryTerm, StringComparison.OrdinalIgnoreCase) &&
                                                 string.Equals(glossaryItem.Domain, model.Domain, StringComparison.OrdinalIgnoreCase));
    }

    private void EnsureGlossaryItemExistsAndIsAuthorized(Glossary glossary, string username)
    {
        // Looks the entry up by the model's Id and checks the stored creator, throwing a localized
        // message when the entry is missing or the user differs.
        var existingItem = GetGlossaryItemById(glossary.Id);
        if (existingItem is null)
        {
            throw new Exception(Localizable.Messages.GlossaryTermNotFound.Text);
        }

        if (!IsUserAuthorizedForGlossary(existingItem, username))
        {
            throw new Exception(Localizable.Messages.GlossaryUnauthorizationError.Text);
        }
    }
}
