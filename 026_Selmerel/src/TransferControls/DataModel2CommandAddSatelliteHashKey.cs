/*
 * Adds a satellite hash key field to the selected entity table of a data model, and is enabled
 * only while the base command allows it and Exists() reports false. Perform builds the field from
 * the table's database info, adds it through the builder and then notifies observers.
 */
using Selmerel.Transfer.DataVault;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Humanizer;

namespace Selmerel.TransferControls;

public class DataModel2CommandAddSatelliteHashKey : DataModel2CommandDataVaultAddElement
{
    public DataModel2CommandAddSatelliteHashKey() : base(ScdFieldType.SatelliteHashKey)
    {
        Descriptor = Localizable.Commands.DataModelAddRecordHash;
    }

    public override bool Enabled
    {
        get
        {
            return base.Enabled && !Exists();
        }
    }

    protected override void Perform()
    {
        if (Action?.ItemData is not DataModelItemDataEntityTable entityTable)
            return;

        // Humanizer's Pascalize turns the type's description into the field name; for example,
        // "hash key" would become "HashKey".
        var hashKeyField = DataVaultEntityBuilder.GetHashKeyField(ScdFieldType.SatelliteHashKey.GetDescription().Pascalize(), entityTable.DbInfo);
        Builder.AddField(hashKeyField, entityTable, new FieldOptions(false, ScdFieldType.SatelliteHashKey, false, hashKeyField.Name));
        Builder.Modifier.NotifyObservers();
    }
}
