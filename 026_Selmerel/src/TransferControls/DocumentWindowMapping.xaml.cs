using System;
using System.Collections.ObjectModel;
using System.Linq;
using Selmerel.BaseControls.IDE;
using Selmerel.Core;
using Selmerel.Controls;
using Selmerel.IDE;
using Selmerel.Persistence;
using Selmerel.Transfer;
using Selmerel.UserInterface;
using System.Windows;

namespace Selmerel.TransferControls;

public partial class DocumentWindowMapping : DocumentWindowPersistableBaseWPF, ISupportsVerify
{
    /// <summary>
    /// The XAML builds the embedded mapping control, so InitializeComponent must run before the
    /// handler below can reach it.
    /// </summary>
    public DocumentWindowMapping(IDocumentWindow holder) : base (holder)
    {
        InitializeComponent();

        // Without this subscription the mapping control would keep editing the previous instance
        // after the window switches.
        CurrentInstanceChanged += DocumentWindowMapping_CurrentInstanceChanged;
    }

    private void DocumentWindowMapping_CurrentInstanceChanged(object sender, EventArgs e)
    {
        editRoleResource.CurrentInstance = CurrentInstance;
    }

    protected override IObjectPersister CreatePersister()
    { 
        return new MappingDocumentPersister(null, false);
    }

    /// <summary>
    /// Verification runs against the same object the window is editing.
    /// </summary>
    public object VerifyObject => CurrentInstance;

    /// <summary>
    /// Returns entity mapping groups
    /// </summary>
    public ObservableCollection<EntityMappingGroup> GetEntityMappingGroups(string entityName = null)
    {
        // Every member below forwards to the mapping control; when the control is absent this
        // returns null and the bool members return false.
        return editRoleResource?.GetEntityMappingGroups(entityName);
    }

    /// <summary>
    /// Creates/ Updates field mapping in the data model mapping.
    /// </summary>
    public void UpdateEntityMappingGroups(ObservableCollection<EntityMappingGroup> mappingGroups)
    {
        editRoleResource?.UpdateEntityMappingGroups(mappingGroups);
    }

    public void UpdateConfig(string useCase = null, string sourcePath = null, string sourceSystemKey = null, string targetModelPath = null)
    {
        editRoleResource?.UpdateConfig(useCase, sourcePath, sourceSystemKey, targetModelPath);
    }

    /// <summary>
    /// Updates expression for the field mapping with specified target entity and target field names.
    /// </summary>
    public bool UpdateFieldMappingExpression(string targetEntity, string targetField, string[] sourceColumns, string expression)
    {
        // The ?? false makes a missing control read as a failed update.
        return editRoleResource?.UpdateFieldMappingExpression(targetEntity, targetField, sourceColumns, expression) ?? false;
    }

    /// <summary>
    /// Updates/ Adds Lookup in the field mapping with specified target entity and target field names
    /// </summary>
    public bool UpdateFieldMappingLookup(string targetEntity, string targetField, MapLookupArray lookup)
    {
        return editRoleResource?.UpdateFieldMappingLookup(targetEntity, targetField, lookup) ?? false;
    }

    /// <summary>
    /// Refreshes mappings for each entity mapping
    /// </summary>
    public bool RefreshMappings(bool suppressVerification = false)
    {
        return editRoleResource?.RefreshMappings(suppressVerification) ?? false;
    }

    /// <summary>
    /// Counterpart of RefreshMappings for a single target entity; false when the control is absent.
    /// </summary>
    public bool RefreshEntityMappings(string targetEntityName)
    {
        return editRoleResource?.RefreshEntityMappings(targetEntityName) ?? false;
    }
}
