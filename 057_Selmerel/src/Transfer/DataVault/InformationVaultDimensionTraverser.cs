/*
 * Checks a bridge entity against the hubs and links it is connected to in the data model. The
 * constructor builds a BridgeBuilder from the connected hubs. If that throws ArgumentException or
 * InvalidOperationException, the error is recorded and Helper stays null, which makes Verify do
 * nothing. Otherwise Verify runs three checks in order: whether every bridge link key is bound to
 * a hub or link, the hub and link counts, and per-entity field consistency. It then adds a refresh
 * hint when any error carries the bridge's name.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer.DataVault;

public class InformationVaultDimensionTraverser
{
}

public class BridgeVerifier : BusinessVaultVerifier
{
    private readonly BridgeBuilder _bridgeBuilder;
    protected override BridgeBuilder Helper => _bridgeBuilder;

    public BridgeVerifier(FlowDocumentVerifier verifier, DataModelDocument dataModel, DataModelItemDataEntityTable bridge)
        : base(verifier, dataModel, bridge)
    {
        try
        {
            _bridgeBuilder = new BridgeBuilder(Document,
                Traverser.GetConnectedEntities(Entity, DataModelEntityType.DvHub).ToList(),
                Localizable.Messages.VerifyingDataModelForDeployment.Text, Entity.Name);
        }
        catch (Exception e) when (e is ArgumentException or InvalidOperationException)
        {
            // The message joins the builder's exception text with advice to delete and recreate
            // the bridge; Helper stays null afterward.
            Verifier.AddError(Entity.Name, $"{e.Message} {string.Format(Localizable.Messages.DeleteP0AndCreateItAgain.Text, Entity.Name)}");
        }
    }

    public override void Verify()
    {
        if (Helper == null) return;

        VerifyHubsAndLinks();
        VerifyHubsAndLinksMinimumCount();
        VerifyFieldsConsistency();

        // Matches by name over every error Verifier holds, so an error recorded for the same
        // entity name anywhere, not only in the checks above, also triggers the hint.
        if (Verifier.Messages.ErrorMessages.Any(IsFromBridge))
        {
            Verifier.AddMessage(Entity.Name, Localizable.Messages.RefreshBridgeToFixAnyInconsistencies.Text);
        }
    }

    private bool IsFromBridge(VerificationMessage msg)
    {
        return msg.Name == Entity.Name;
    }

    private void VerifyHubsAndLinks()
    {
        if (Helper == null)
            return;

        // These are the names of bridge fields bound, through a relationship, to any of the links
        // or hubs.
        var bridgeFieldNames = Helper.Links.Concat(Helper.Hubs)
            .SelectMany(GetBusinessVaultEntityBindingKeys)
            .Select(f => f.Name);

        var bridgeKeys = Entity.DbFields.Where(IsLinkKey).Select(f => f.Name);

        // E.g. bridge link keys HK_A, HK_B and HK_C against bound names HK_A and HK_B report
        // "HK_C" as missing.
        var missingFields = bridgeKeys.Except(bridgeFieldNames).ToList();

        if (missingFields.Any())
        {
            Verifier.AddError(Entity.Name, string.Format(Localizable.Messages.FollowingFieldsAreMissingFromTheP0TableP1.Text,
                EnumProcessor.GetDescription(DataModelEntityType.Bridge), string.Join(", ", missingFields)));
        }
    }

    private void VerifyFieldsConsistency()
    {
        if (Helper == null)
            return;

        Helper.Links.ForEach(entity => VerifyFields(entity));
        Helper.Hubs.ForEach(entity => VerifyFields(entity));
    }

    private void VerifyHubsAndLinksMinimumCount()
    {
        if (Helper == null)
            return;

        // Exactly one link gives only a warning and returns, so the hub count is not checked then.
        // E.g. 3 hubs and 0 links gives an error, 1 hub and 1 link a warning only, and 2 hubs and
        // 2 links nothing.
        if (Helper.Links.Count() == 1)
        {
            Verifier.AddWarning(Entity.Name, Localizable.Messages.BridgeHasOnlyTwoHubsOneLink.Text);
            return;
        }

        if (Helper.Hubs.Count() < 2 || !Helper.Links.Any())
        {
            Verifier.AddError(Entity.Name, Localizable.Messages.BridgeMustHaveAtLeastTwoHubsAndOneLink.Text);
        }
    }

    internal static bool IsLinkKey(DbLayoutField field)
    {
        // Both plain foreign keys and foreign hash keys count as link keys.
        return field.ScdFieldType is ScdFieldType.Foreign_Key_Field or ScdFieldType.ForeignKeyHashBinary;
    }

    private void VerifyFields(DataModelItemDataEntityTable entity)
    {
        GetBusinessVaultEntityBindingKeys(entity).ForEach(bridgeField =>
        {
            var correspondingField = GetCorrespondingEntityField(entity, bridgeField);
            // A bridge field whose parent field cannot be found only warns, and the property
            // comparison is skipped for that field.
            if (correspondingField == null)
            {
                Verifier.AddWarning(Entity.Name, string.Format(Localizable.Messages.BridgeFieldP0IsNotFoundInP1.Text,
                    bridgeField.Name, entity.Name));
                return;
            }

            VerifyCorrespondingFields(entity, bridgeField, correspondingField);
        });

        VerifyKeyFieldCount(entity);
    }

    private void VerifyKeyFieldCount(DataModelItemDataEntityTable entity)
    {
        var businessKeyCount = entity.DbFields.Count(DataVaultEntityBuilder.IsBusinessKey);

        // Compares the entity's own business-key count with how many bridge fields bound to it are
        // business keys. E.g. a hub with two business keys but only one such bridge field gives a
        // warning.
        if (businessKeyCount != GetCorrespondingEntityBusinessKeys(entity).Count())
        {
            Verifier.AddWarning(Entity.Name, string.Format(Localizable.Messages.BusinessKeyCountIsDifferentInBridgeAndP0.Text,
                entity.Name));
        }
    }

    private void VerifyCorrespondingFields(DataModelItemDataEntityTable entity, DbLayoutFieldBase bridgeField, DbLayoutFieldBase correspondingField)
    {
        string PropertyDiffersInBridgeFieldAndFactField(string propertyName)
        {
            return string.Format(Localizable.Messages.P0HasDifferentP1ThanCorrespondingFieldP2InP3.Text, bridgeField.Name,
                propertyName, correspondingField.Name, entity.Name);
        }


        // Each differing property adds its own warning, so one field pair can yield up to five.
        if (bridgeField.DataType != correspondingField.DataType)
        {
            Verifier.AddWarning(Entity.Name, PropertyDiffersInBridgeFieldAndFactField(nameof(DbLayoutField.DataType)));
        }

        if (bridgeField.DbDataTypeName != correspondingField.DbDataTypeName)
        {
            Verifier.AddWarning(Entity.Name,
                PropertyDiffersInBridgeFieldAndFactField(nameof(DbLayoutField.DbDataTypeName)));
        }

        if (bridgeField.Length != correspondingField.Length)
        {
            Verifier.AddWarning(Entity.Name,
                PropertyDiffersInBridgeFieldAndFactField(Localizable.Strings.DecimalLength));
        }

        if (bridgeField.DecimalLength != correspondingField.DecimalLength)
        {
            Verifier.AddWarning(Entity.Name, PropertyDiffersInBridgeFieldAndFactField(Localizable.Strings.Scale));
        }

        if (bridgeField.AllowsNull != correspondingField.AllowsNull)
        {
            Verifier.AddWarning(Entity.Name, PropertyDiffersInBridgeFieldAndFactField(nameof(DbLayoutField.AllowsNull)));
        }
    }
}
