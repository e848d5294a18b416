/*
 * Checks an effectivity satellite: it must have driving-key fields and driven keys, which are
 * foreign hash keys, and the combined count of both must equal the link's foreign hash key count.
 * The constructor resolves the first connected link and the driving keys, then creates the builder
 * that the base class uses for relationship lookups.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer.DataVault;

internal class EffectivitySatelliteVerifier : BusinessVaultVerifier
{
    private readonly EffectivitySatelliteBuilder _builder;

    protected override EffectivitySatelliteBuilder Helper => _builder;
    private DataModelItemDataEntityTable Link { get; }
    private IEnumerable<DbLayoutField> DriverKeys { get; }

    public EffectivitySatelliteVerifier(FlowDocumentVerifier verifier, DataModelDocument dataModel, DataModelItemDataEntityTable efSat)
        : base(verifier, dataModel, efSat)
    {
        // First throws InvalidOperationException when no link is connected, so construction fails
        // before any check can run.
        Link = Traverser.GetConnectedEntities(efSat, DataModelEntityType.DvLink).First();
        // Not materialised: each use re-runs the filter over efSat's fields.
        DriverKeys = efSat.DbFields.Where(f => f.ScdFieldType == ScdFieldType.DrivingKey);
        _builder = new EffectivitySatelliteBuilder(Document, Link, DriverKeys, Entity.Name);
    }

    public override void Verify()
    {
        VerifyDriverKeys();
        VerifyHubHashKeyCount();
    }

    private void VerifyHubHashKeyCount()
    {
        var linkHashKeyCount = Link.DbFields.Count(f => f.ScdFieldType == ScdFieldType.ForeignKeyHashBinary);

        var factHashKeyCount =
            Entity.DbFields.Count(f => f.ScdFieldType is ScdFieldType.ForeignKeyHashBinary or ScdFieldType.DrivingKey);

        // E.g. a link with two foreign hash keys passes a satellite with one driving key and one
        // foreign hash key (2 = 2), but fails one with two driving keys plus one foreign hash key
        // (2 ≠ 3).
        if (linkHashKeyCount != factHashKeyCount)
        {
            Verifier.AddError(Entity.Name, string.Format(Localizable.Messages.EffectivitySatelliteMustHaveSameNumberOfHubHashKeysAsLinkP0.Text, Link.Name));
        }
    }

    private void VerifyDriverKeys()
    {
        if (!DriverKeys.Any())
        {
            // There is no return here, so a satellite lacking both kinds of key gets two errors.
            Verifier.AddError(Entity.Name, Localizable.Messages.EffectivitySatelliteMustHaveDriverKeys.Text);
        }

        var drivenKeys = Entity.DbFields.Where(f => f.ScdFieldType == ScdFieldType.ForeignKeyHashBinary).ToList();

        if (!drivenKeys.Any())
        {
            Verifier.AddError(Entity.Name, Localizable.Messages.ThereShouldBeAtLeastOneDrivenKeyInEfSat.Text);
        }
    }
}
