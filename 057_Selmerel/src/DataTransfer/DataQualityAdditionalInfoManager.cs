/*
 * Reads and edits the data quality change tracking held on one artifact's ProfileQualityInfo. That
 * tracking consists of the added, updated, active-deleted and inactive-deleted rule names, plus
 * the last run time. Each method works directly on the artifact given to the constructor, so every
 * holder of that object sees the changes.
 */
using Selmerel.Core;

namespace Selmerel.DataTransfer;

public class DataQualityAdditionalInfoManager
{
    private readonly ResourceCatalogArtifact _artifact;
    public DataQualityAdditionalInfoManager(ResourceCatalogArtifact artifact)
    {
        _artifact = artifact;
    }

    /// <summary>
    /// Looks up previousIdentity in the updated-rules list. When it is absent (-1) the new name
    /// goes to UpdateUpdateRulesList; otherwise the found index and the new name go to
    /// UpdateRulesList.
    /// </summary>
    private void UpdateInformationList(string ruleName, string previousIdentity)
    {
        var index = _artifact.ProfileQualityInfo.DataQualityInformation.UpdatedRules.IndexOf(previousIdentity);

        if (index == -1)
        {
            _artifact.ProfileQualityInfo.DataQualityInformation.UpdateUpdateRulesList(ruleName);
            return;
        }
        _artifact.ProfileQualityInfo.DataQualityInformation.UpdateRulesList(index, ruleName);
    }

    /// <summary>
    /// The Contains check turns removing a name that is not listed into a no-op.
    /// </summary>
    private void RemoveRuleNameFromAddList(string ruleName)
    {
        if (_artifact.ProfileQualityInfo.DataQualityInformation.AddedRules.Contains(ruleName))
        {
            _artifact.ProfileQualityInfo.DataQualityInformation.AddedRules.Remove(ruleName);
        }
    }
    
    private void RemoveRuleNameFromUpdateList(string ruleName)
    {
        if (_artifact.ProfileQualityInfo.DataQualityInformation.UpdatedRules.Contains(ruleName))
        {
            _artifact.ProfileQualityInfo.DataQualityInformation.UpdatedRules.Remove(ruleName);
        }
    }

    /// <summary>
    /// Takes every given name out of both the updated and the added lists; the deleted lists are
    /// left untouched.
    /// </summary>
    public void RemoveRules(string[] ruleNames)
    {
        foreach (var ruleName in ruleNames)
        {
            RemoveRuleNameFromUpdateList(ruleName);
            RemoveRuleNameFromAddList(ruleName);
        }
    }

    public bool DoRuleNameExistsInUpdatedRules(string ruleName)
    {
        return _artifact.ProfileQualityInfo.DataQualityInformation.UpdatedRules.Contains(ruleName);
    }

    public DateTime? GetLastRun()
    {
        return _artifact.ProfileQualityInfo.LastRunDtTm;
    }

    public void ResetInformation()
    {
        _artifact.ProfileQualityInfo.DataQualityInformation.ResetValues();
    }

    /// <summary>
    /// A status of true passes the name to AddActiveRule and false passes it to AddInactiveRules;
    /// GetDeletedRulesCount later counts both deleted lists.
    /// </summary>
    public void AddDeleteRule(string ruleName, bool status)
    {
        if (status)
        {
            _artifact.ProfileQualityInfo.DataQualityInformation.AddActiveRule(ruleName);
            return;
        }
        _artifact.ProfileQualityInfo.DataQualityInformation.AddInactiveRules(ruleName);
    }

    /// <summary>
    /// Only a major update is tracked; with isMajorUpdate false nothing changes.
    /// </summary>
    public void Update(string ruleName, string previousIdentity, bool isMajorUpdate)
    {
        if (isMajorUpdate)
        {
            UpdateInformationList(ruleName, previousIdentity);
        }
    }

    public void UpdateAddRulesList(string ruleName)
    {
         _artifact.ProfileQualityInfo.DataQualityInformation.UpdateAddedRulesList(ruleName);
    }

    public int GetAddedRulesCount()
    {
        return _artifact.ProfileQualityInfo.DataQualityInformation.AddedRules.Count;
    }

    /// <summary>
    /// Sums both deleted lists; for example, 2 active and 3 inactive deleted rules give 5.
    /// </summary>
    public int GetDeletedRulesCount()
    {
        return _artifact.ProfileQualityInfo.DataQualityInformation.ActiveDeletedRules.Count + _artifact.ProfileQualityInfo.DataQualityInformation.InactiveDeletedRules.Count;
    }
    
    public bool DoRuleExistsInAddedRule(string ruleName)
    {
        return _artifact.ProfileQualityInfo.DataQualityInformation.AddedRules.Contains(ruleName);
    }

    /// <summary>
    /// True when the name is in either the active or the inactive deleted list.
    /// </summary>
    public bool DoRuleNameExistsInDeletedRule(string ruleName)
    {
        return _artifact.ProfileQualityInfo.DataQualityInformation.ActiveDeletedRules.Contains(ruleName) || _artifact.ProfileQualityInfo.DataQualityInformation.InactiveDeletedRules.Contains(ruleName);
    }

    public int GetDeletedActiveRulesCount()
    {
        return _artifact.ProfileQualityInfo.DataQualityInformation.ActiveDeletedRules.Count;
    }
}
